using System;
using System.Collections.Generic;
using System.Reflection;
using Common.Core;
using Common.DataAccess;

namespace Common.Services
{
    /// <summary>
    /// Writes of an entity's columns (named after its properties) for the base-info and car services.
    /// Every value goes in as a parameter; a synced row written here is marked HaveUpdate=1 with the
    /// current LastUpdateTime, so the upload job sends it.
    /// </summary>
    internal static class ServiceSql
    {
        /// <summary>
        /// Inserts the listed columns (comma-separated property names) of the model; a synced row
        /// also gets HaveUpdate=1, LastUpdateTime=now and DataStatus=0.
        /// </summary>
        internal static int Insert(DbOperator db, string table, object model, string columns, bool synced = true)
        {
            string[] names = Names(columns);
            AddParameters(db, model, names);
            string cols = "`" + string.Join("`,`", names) + "`";
            string vals = "@" + string.Join(",@", names);
            if (synced)
            {
                cols += ",HaveUpdate,LastUpdateTime,DataStatus";
                vals += ",1,now(),0";
            }
            return db.ExecuteNonQuery("insert into " + table + "(" + cols + ") values(" + vals + ")");
        }

        /// <summary>
        /// Updates the listed columns of the live row (DataStatus&lt;2) whose key column equals the
        /// model's key property, marking it changed for upload.
        /// </summary>
        internal static int Update(DbOperator db, string table, object model, string columns, string key)
        {
            string[] names = Names(columns);
            AddParameters(db, model, names);
            AddParameters(db, model, new[] { key });
            string sets = "";
            foreach (string n in names)
            {
                sets += "`" + n + "`=@" + n + ",";
            }
            return db.ExecuteNonQuery("update " + table + " set " + sets + "HaveUpdate=1,LastUpdateTime=now() where " + key + "=@" + key + " and DataStatus<2");
        }

        /// <summary>
        /// Updates the row with the model's key, or inserts it when there is none
        /// </summary>
        internal static void Save(DbOperator db, string table, object model, string columns, string key)
        {
            if (Update(db, table, model, columns, key) == 0)
            {
                db.ClearParameters();
                Insert(db, table, model, columns);
            }
            db.ClearParameters();
        }

        /// <summary>
        /// Deletes a synced row the local way: DataStatus=2, marked changed for upload.
        /// </summary>
        internal static int Delete(DbOperator db, string table, string key, string value)
        {
            db.AddParameter(key, value);
            return db.ExecuteNonQuery("update " + table + " set DataStatus=2,HaveUpdate=1,LastUpdateTime=now() where " + key + "=@" + key + " and DataStatus<2");
        }

        /// <summary>
        /// Runs a write on a new connection for the callers that test its bool result: a failure is
        /// logged and gives false.
        /// </summary>
        internal static bool Write(Logger logger, string failMessage, Func<DbOperator, bool> write)
        {
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {
                    return write(db);
                }
            }
            catch (Exception ex)
            {
                logger.Error(failMessage, ex);
                return false;
            }
        }

        /// <summary>
        /// Rows of a query on a new connection; parameters are given as name, value, name, value …
        /// </summary>
        internal static List<T> List<T>(string sql, params object[] parameters) where T : new()
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                for (int i = 0; i + 1 < parameters.Length; i += 2)
                {
                    db.AddParameter((string)parameters[i], parameters[i + 1]);
                }
                return db.ExecuteList<T>(sql);
            }
        }

        /// <summary>
        /// The first row of a query (as List), or null
        /// </summary>
        internal static T First<T>(string sql, params object[] parameters) where T : class, new()
        {
            List<T> list = List<T>(sql, parameters);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// One page (numbered from 1) of a query on a connection whose filter parameters are bound:
        /// total is "select count(*)" + from, the rows are select + from + " order by " + orderBy
        /// + " limit @Offset,@PageSize".
        /// </summary>
        internal static List<T> Page<T>(DbOperator db, string select, string from, string orderBy, int pageSize, int pageIndex, out int total) where T : new()
        {
            total = Convert.ToInt32(db.ExecuteScalar("select count(*)" + from));
            db.AddParameter("Offset", (pageIndex - 1) * pageSize);
            db.AddParameter("PageSize", pageSize);
            return db.ExecuteList<T>(select + from + " order by " + orderBy + " limit @Offset,@PageSize");
        }

        /// <summary>
        /// The largest number among a numbering column's live rows (0 when none), from which the edit
        /// windows propose the next number
        /// </summary>
        internal static int MaxNo(string table, string column)
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                return Convert.ToInt32(db.ExecuteScalar("select ifnull(max(cast(" + column + " as signed)),0) from " + table + " where DataStatus<2"));
            }
        }

        private static string[] Names(string columns)
        {
            return columns.Replace(" ", "").Split(',');
        }

        /// <summary>
        /// One parameter per property; an unset date (DateTime.MinValue) is stored as NULL, which
        /// reads back as unset.
        /// </summary>
        internal static void AddParameters(DbOperator db, object model, string[] names)
        {
            foreach (string n in names)
            {
                PropertyInfo pi = model.GetType().GetProperty(n);
                object value = pi.GetValue(model, null);
                if (value is DateTime && (DateTime)value == DateTime.MinValue)
                {
                    value = null;
                }
                db.AddParameter(n, value);
            }
        }
    }
}

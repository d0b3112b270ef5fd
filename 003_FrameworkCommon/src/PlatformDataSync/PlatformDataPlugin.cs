/*
 * Tracks which rows of an entity table still have to go to the platform, using a HaveUpdate flag;
 * the table name is taken from the entity type name. GetNeedUpdateModles moves rows from 1 to 2
 * and reads a page of rows at 2. Once the platform accepts them, UpdateModlesStatus sets the sent
 * IDs back to 0. BuildIdList turns the IDs into the text of an SQL IN list.
 */
using Common.Entities.Order;
using Framework.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;
using Common.Utilities.Helpers;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Framework.Common.PlatformDataSync
{
    public class PlatformDataPlugin
    {
        static PlatformDataPlugin _Task = null;
        public static PlatformDataPlugin GetInstance()
        {
            if (_Task == null)
            {
                _Task = new PlatformDataPlugin();
            }
            return _Task;
        }
        public List<T> GetNeedUpdateModles<T>(int num) where T : new()
        {
            List<T> list = new List<T>();
            using (DbOperator dbo = ConnectionManager.CreateReadConnection())
            {
                // Every row at 1 whose LastUpdateTime is before now is claimed as 2 first. The
                // select below therefore also returns rows claimed earlier but never cleared.
                string delsql = "update {0} set haveupdate=2 where HaveUpdate=1 and LastUpdateTime<'{1}'";
                string sql = string.Format(delsql, typeof(T).Name, DateTime.Now.AddMinutes(0).ToString("yyyy-MM-dd HH:mm:ss"));
                dbo.ExecuteNonQuery(sql);

                // Returns at most num rows, for example 50 when called with PageNum, starting at
                // offset 0.
                sql = string.Format("select  * from {0} where HaveUpdate=2 limit 0,{1}", typeof(T).Name, num);

                dbo.ClearParameters();
                using (DbDataReader DataReader = dbo.ExecuteReader(sql))
                {
                    while (DataReader.Read())
                    {
                        T model = DataReaderToModel<T>.ToModel(DataReader);
                        list.Add(model);
                    }
                }
            }
            return list;
        }

        public void UpdateModlesStatus<T>(List<string> strids) where T : new()
        {
            string ss = BuildIdList(strids);
            using (DbOperator dbo = ConnectionManager.CreateReadConnection())
            {


                // Only rows still at 2 are cleared, so a row set back to 1 by a change during the
                // upload stays pending.
                string sql = string.Format("update {0} set HaveUpdate=0 where haveupdate=2 and ID in(" + ss + ") ", typeof(T).Name);
                dbo.ClearParameters();
                dbo.ExecuteNonQuery(sql);
            }
        }
        public void UpdateModlesStatus(string typename, List<string> strids)
        {
            // The name is spliced into the SQL, so it must be an identifier made of letters,
            // digits and underscores that does not start with a digit. Unlike the generic
            // overload, this one clears rows whatever their current flag.
            if (typename == null || !Regex.IsMatch(typename, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Invalid table name", "typename");
            }
            string ss = BuildIdList(strids);
            using (DbOperator dbo = ConnectionManager.CreateReadConnection())
            {
                string sql = string.Format("update {0} set HaveUpdate=0 where ID in(" + ss + ") ", typename);
                dbo.ClearParameters();
                dbo.ExecuteNonQuery(sql);
            }
        }

        private static string BuildIdList(List<string> strids)
        {
            List<string> items = new List<string>();
            foreach (string s in strids)
            {
                // Numeric IDs go in bare; others are quoted, with backslashes and quotes doubled.
                // For example ["12", " 7 ", "a'b"] gives 12,7,'a''b', a null item becomes '', and
                // an empty list gives an empty string.
                string v = s == null ? "" : s.Trim();
                long n;
                if (long.TryParse(v, out n))
                {
                    items.Add(v);
                }
                else
                {
                    items.Add("'" + v.Replace("\\", "\\\\").Replace("'", "''") + "'");
                }
            }
            return string.Join(",", items.ToArray());
        }
        
    }
}

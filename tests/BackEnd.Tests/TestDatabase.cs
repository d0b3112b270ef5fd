using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.Helpers;
using MySql.Data.MySqlClient;
using Xunit;

// The services read one process-wide connection (SystemDefaultConfig): test classes that point it at
// another database must not run beside the others.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// The test databases: the shared one that tests/run.sh makes (BACKEND_TEST_DB), and fresh ones made
    /// from SmartSystem.sql for tests that need a database holding only their own rows (one park …).
    /// </summary>
    internal static class TestDatabase
    {
        /// <summary>
        /// The connection string of the shared test database
        /// </summary>
        public static string Shared
        {
            get { return Environment.GetEnvironmentVariable("BACKEND_TEST_DB"); }
        }

        /// <summary>
        /// Points the program's connection settings at the database, as LoginControl does after login.
        /// </summary>
        public static void Use(string connectionString)
        {
            OptionHelper.ConnectionString = connectionString;
            SystemDefaultConfig.ReadConnectionString = connectionString;
            SystemDefaultConfig.WriteConnectionString = connectionString;
        }

        /// <summary>
        /// Drops and creates the database (named after the shared one plus the suffix) with the character
        /// set given, runs the script in it and returns its connection string.
        /// </summary>
        public static string Create(string suffix, string script, string charset)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(Shared);
            builder.Database = builder.Database + "_" + suffix;
            using (MySqlConnection cnn = new MySqlConnection(Shared))
            {
                cnn.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS " + builder.Database + "; CREATE DATABASE " + builder.Database + " " + charset, cnn).ExecuteNonQuery();
                cnn.ChangeDatabase(builder.Database);
                new MySqlCommand(script, cnn).ExecuteNonQuery();
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// A database made fresh from SmartSystem.sql, which the program is then pointed at; returns its
        /// connection string.
        /// </summary>
        public static string UseFresh(string suffix)
        {
            string connectionString = Create(suffix, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SmartSystem.sql")), "DEFAULT CHARACTER SET utf8mb4");
            Use(connectionString);
            return connectionString;
        }

        /// <summary>
        /// Rows of a query on the database the program uses now; arguments bind to @p0, @p1 …
        /// </summary>
        public static List<object[]> Query(string sql, params object[] args)
        {
            List<object[]> rows = new List<object[]>();
            using (MySqlConnection cnn = new MySqlConnection(SystemDefaultConfig.ReadConnectionString))
            {
                cnn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, cnn);
                for (int i = 0; i < args.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                }
                using (MySqlDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        object[] row = new object[rd.FieldCount];
                        rd.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}

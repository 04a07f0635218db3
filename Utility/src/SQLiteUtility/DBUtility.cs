using System;
using System.Data.SQLite;
using System.IO;
using Utility;

namespace SQLiteUtility
{
    /// <summary>
    /// Runs SQL with named parameters on the database that the agent and the service share.
    /// </summary>
    public static class DBUtility
    {
        private static readonly object SchemaLock = new object();
        private static bool schemaCreated;

        public static string DatabasePath
        {
            get { return Path.Combine(UtilityClass.GetProgramDataFolder(), "Nix.db"); }
        }

        /// <summary>
        /// Runs the query and hands its reader to readResult; returns what readResult returns.
        /// </summary>
        public static object ExecuteQuery(string query, string[] parameters, string[] values, Func<SQLiteDataReader, object> readResult)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, query, parameters, values))
            using (var reader = command.ExecuteReader())
            {
                return readResult(reader);
            }
        }

        /// <summary>
        /// Runs the statement; returns the number of rows it changed.
        /// </summary>
        public static int ExecuteQueryForUpdate(string query, string[] parameters = null, string[] values = null)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, query, parameters, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the database file and its tables when they are absent.
        /// </summary>
        public static void CreateDatabase()
        {
            Open().Dispose();
        }

        private static SQLiteCommand CreateCommand(SQLiteConnection connection, string query, string[] parameters, string[] values)
        {
            var command = new SQLiteCommand(query, connection);
            for (int i = 0; parameters != null && i < parameters.Length; i++)
            {
                command.Parameters.AddWithValue(parameters[i], values[i]);
            }
            return command;
        }

        private static SQLiteConnection Open()
        {
            var connection = new SQLiteConnection("Data Source=" + DatabasePath);
            connection.Open();
            lock (SchemaLock)
            {
                if (!schemaCreated)
                {
                    using (var command = new SQLiteCommand(SQLStatement.CreateSchema, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                    schemaCreated = true;
                }
            }
            return connection;
        }
    }
}

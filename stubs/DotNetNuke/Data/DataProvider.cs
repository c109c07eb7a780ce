// Stand-in for DNN's DotNetNuke.Data.DataProvider: the host's own queries against the SQLite database of connection string "SiteSqlServer".
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace DotNetNuke.Data
{
    /// <summary>
    /// A static class that opens a new SQLite connection for every call, unlike DNN's DataProvider,
    /// an abstract provider reached through DataProvider.Instance() that runs stored procedures on
    /// SQL Server.
    /// </summary>
    internal static class DataProvider
    {
        internal static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString; }
        }

        internal static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        // Runs a query; args bind to @p0, @p1, ...
        internal static DataTable Query(string sql, params object[] args)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, args))
            using (IDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        internal static DataRow QueryRow(string sql, params object[] args)
        {
            DataTable table = Query(sql, args);
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        internal static int Execute(string sql, params object[] args)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] args)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return command;
        }
    }
}

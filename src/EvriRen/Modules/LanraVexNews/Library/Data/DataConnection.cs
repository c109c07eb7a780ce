/*
 * Opens a fresh SQLite connection from the configured connection string for every query, then
 * builds the command, runs it, and disposes the connection, command and reader before returning.
 * Because of this, no connection or transaction spans two calls. ExecuteTable, ExecuteScalar and
 * ExecuteNonQuery all pass through Open, which rewrites the data source with ResolvePath. They
 * also pass through CreateCommand, which binds the alternating name/value parameters and writes
 * DateTime values as DateFormat text. ToDbDate and ToDate convert between that text and DateTime.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews.Library.Data
{
    /// <summary>
    /// Opens the site's SQLite database (web.config connection string "SiteSqlServer", "Data Source=path"; see
    /// ResolvePath) and runs parameterised statements on it. Parameters are given as name/value pairs: "@Name", value, ...
    /// </summary>
    public static class DataConnection
    {
        /// <summary>
        /// ResolvePath replaces this prefix with the data folder and matches it case-insensitively.
        /// </summary>
        private const string DataDirectory = "|DataDirectory|";

        /// <summary>Dates are stored as UTC text in this format, so that they compare in SQL.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>Path of the database file.</summary>
        public static string DatabaseFile
        {
            // It is resolved the same way as in Open, so it names the file that Open connects to.
            get { return ResolvePath(new SqliteConnectionStringBuilder(ConnectionString).DataSource); }
        }

        public static SqliteConnection Open()
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(ConnectionString);
            // Only the data source is rewritten; the other keys of the configured string pass to
            // the connection unchanged.
            builder.DataSource = ResolvePath(builder.DataSource);
            SqliteConnection connection = new SqliteConnection(builder.ConnectionString);
            // The connection is returned open, and the caller must dispose it, as the Execute
            // methods do with using.
            connection.Open();
            return connection;
        }

        public static DataTable ExecuteTable(string sql, params object[] parameters)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, parameters))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Every column is typed object, so each cell keeps whatever type the reader
                    // gives it on that row.
                    table.Columns.Add(reader.GetName(i), typeof(object));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // SQL NULL becomes DBNull.Value, so callers test cells as they would in
                        // any ADO.NET DataTable.
                        values[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                    }
                    table.Rows.Add(values);
                }
                // The table is fully filled before the reader and connection close, so it stays
                // usable after return.
                return table;
            }
        }

        public static object ExecuteScalar(string sql, params object[] parameters)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, parameters))
            {
                // Gives the first column of the first row, or null when the statement returns no
                // rows.
                return command.ExecuteScalar();
            }
        }

        public static int ExecuteNonQuery(string sql, params object[] parameters)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = CreateCommand(connection, sql, parameters))
            {
                // Returns the number of rows the provider reports as changed.
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>A date as it is stored (UTC text).</summary>
        public static string ToDbDate(DateTime value)
        {
            // The value's Kind is not checked, so a local time is written as it is, without
            // conversion to UTC. The text is zero-padded and year-first, so comparing two such
            // texts orders them like the times themselves.
            return value.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>A stored date (text or DateTime) as a DateTime; DBNull gives null.</summary>
        public static DateTime? ToDate(object value)
        {
            // Both null and DBNull give null, so an absent value and a stored NULL read the same.
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (value is DateTime)
            {
                // A DateTime from the provider keeps its clock value and is only marked as UTC,
                // not shifted.
                return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
            }
            // Text without an offset is taken as UTC, and text with an offset is converted to UTC;
            // text that does not parse throws FormatException.
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private static string ConnectionString
        {
            // The indexer returns null when web.config has no SiteSqlServer entry, so reading
            // ConnectionString then throws NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString; }
        }

        /// <summary>
        /// A Data Source as a file path: |DataDirectory| is the application's data folder (AppDomain data "DataDirectory",
        /// else App_Data), a relative path is in the application folder.
        /// </summary>
        private static string ResolvePath(string path)
        {
            if (path == ":memory:")
            {
                // An in-memory database is not a file, so it is passed through unchanged.
                return path;
            }
            // When AppDomainAppPath is null, as outside an ASP.NET host, the process base
            // directory is used instead.
            string applicationFolder = HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory;
            if (path.StartsWith(DataDirectory, StringComparison.OrdinalIgnoreCase))
            {
                string dataFolder = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? Path.Combine(applicationFolder, "App_Data");
                // For example, "|DataDirectory|\news.db" with no DataDirectory data gives [app
                // folder]\App_Data\news.db. Leading slashes are trimmed because Path.Combine would
                // otherwise treat the remainder as rooted and drop the folder.
                return Path.Combine(dataFolder, path.Substring(DataDirectory.Length).TrimStart('/', '\\'));
            }
            // A relative source such as "db\site.db" becomes [app folder]\db\site.db, while a
            // rooted path is kept as given.
            return Path.IsPathRooted(path) ? path : Path.Combine(applicationFolder, path);
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] parameters)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // Walks the array in pairs; an odd final element has no value and is ignored.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                object value = parameters[i + 1];
                if (value is DateTime)
                {
                    // DateTime values are bound as DateFormat text, so they match the stored date
                    // text in comparisons.
                    value = ToDbDate((DateTime)value);
                }
                // A null value is bound as DBNull. Each name element must be a string, or the cast
                // throws InvalidCastException.
                command.Parameters.AddWithValue((string)parameters[i], value ?? DBNull.Value);
            }
            return command;
        }
    }
}

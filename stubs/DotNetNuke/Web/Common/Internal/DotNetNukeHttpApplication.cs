// Stand-in for DNN's DotNetNuke.Web.Common.Internal.DotNetNukeHttpApplication (Global.asax): on start, creates the database when it does not exist yet.
using System;
using System.Data.Common;
using System.IO;
using System.Web;
using System.Web.Hosting;
using DotNetNuke.Data;
using Mono.Data.Sqlite;

namespace DotNetNuke.Web.Common.Internal
{
    public class DotNetNukeHttpApplication : HttpApplication
    {

        protected void Application_Start(object sender, EventArgs e)
        {
            string dataDirectory = HostingEnvironment.MapPath("~/App_Data");
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory + Path.DirectorySeparatorChar);
            Directory.CreateDirectory(dataDirectory);

            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = DataProvider.ConnectionString;
            string databaseFile = builder["Data Source"].ToString().Replace("|DataDirectory|", dataDirectory + Path.DirectorySeparatorChar);
            if (!File.Exists(databaseFile))
            {
                CreateDatabase(databaseFile);
            }
        }

        // Runs the host's schema, the module's schema and the module's seed content (when present) into a temporary file
        // and moves it into place, so a failed run leaves no half-made database.
        private static void CreateDatabase(string databaseFile)
        {
            string buildFile = databaseFile + ".building";
            File.Delete(buildFile);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + buildFile + ";Version=3;"))
            {
                connection.Open();
                RunScript(connection, HostingEnvironment.MapPath("~/DotNetNuke.sql"));
                RunScript(connection, HostingEnvironment.MapPath("~/DesktopModules/LanraVexNews/LanraVexNews.sql"));
                string seedContent = HostingEnvironment.MapPath("~/DesktopModules/LanraVexNews/SeedContent.sql");
                if (File.Exists(seedContent))
                {
                    RunScript(connection, seedContent);
                }
            }
            File.Move(buildFile, databaseFile);
        }

        // All statements of one .sql file, in one transaction.
        private static void RunScript(SqliteConnection connection, string scriptFile)
        {
            using (SqliteTransaction transaction = connection.BeginTransaction())
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = File.ReadAllText(scriptFile);
                command.ExecuteNonQuery();
                transaction.Commit();
            }
        }
    }
}

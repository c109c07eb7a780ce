/*
 * Starts the built site as a separate process through its start script, on its own port and in its
 * own temporary folder, then stops it and removes the folder on dispose. Tests use the site's
 * SQLite database directly to seed rows, add modules and read the log. They reach its pages
 * through Browser, which keeps cookies, follows redirects and remembers the last response so that
 * page's form can be posted back. Module ids come from one counter shared by every fixture in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace LanraVexNews.Tests
{
    /// <summary>
    /// The site started as the README starts it (start.sh, already built), on a free loopback port with a fresh
    /// database; each test puts its module on a tab of its own, so its list cache is its own.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// Static, so fixtures in the same process never hand out the same id; the first id is 101.
        /// </summary>
        private static int nextTab = 100;
        private readonly string root;
        private readonly string dir;
        private readonly int port;

        public Site()
        {
            // The repository root, where the start script runs, is four levels above the test
            // binaries' folder.
            root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            dir = Path.Combine(Path.GetTempPath(), "lvn-site-" + Guid.NewGuid().ToString("N"));
            // Binding port 0 lets the system pick a free loopback port; the listener is stopped at
            // once so the site can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // An empty argument starts the site. Its database file must exist afterwards, and the
            // script's output becomes the failure message.
            string output = Run("");
            Assert.True(File.Exists(Path.Combine(dir, "App_Data", "LanraVexNews.db")), output);
        }

        public void Dispose()
        {
            Run("stop");
            // A folder that cannot be removed is left behind rather than failing the dispose.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private string Run(string argument)
        {
            var info = new ProcessStartInfo("bash", "start.sh " + argument)
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The script takes the site folder, port, skip-build flag and configuration from these
            // variables.
            info.EnvironmentVariables["SITE"] = dir;
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["NOBUILD"] = "1";
            info.EnvironmentVariables["CONFIG"] = "Debug";
            using (Process process = Process.Start(info))
            {
                // Standard output is read to its end before standard error, then the process is
                // awaited; both texts are returned together.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public object Sql(string sql)
        {
            // Opens a new connection per call, so nothing is held between calls. Callers pass
            // several statements in one string and get back ExecuteScalar's value: null when there
            // is no result, DBNull for a NULL value.
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(dir, "App_Data", "LanraVexNews.db")))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>A new tab holding one LanraVexNews module (module id = tab id); returns the id.</summary>
        public int AddModuleWithSql(string settings)
        {
            // Interlocked keeps ids unique when tests add modules concurrently.
            int id = System.Threading.Interlocked.Increment(ref nextTab);
            settings = settings.Replace("@id", id.ToString());
            // The tab and module share the id, TabOrder reuses it, and the settings SQL runs in
            // the same batch after the module row.
            Sql("INSERT INTO [Tabs] ([TabID], [PortalID], [TabName], [Title], [TabOrder]) VALUES (" + id + ", 0, 'Tab" + id + "', '', " + id + ");" +
                "INSERT INTO [Modules] ([ModuleID], [PortalID], [TabID], [ModuleTitle], [ControlSrc], [PaneName], [ModuleOrder]) VALUES (" + id + ", 0, " + id + ", 'News" + id + "', 'DesktopModules/LanraVexNews/ViewLanraVexNews.ascx', 'ContentPane', 1);" + settings);
            return id;
        }

        /// <summary>The folder the site's mail is written to (web.config's pickup directory).</summary>
        public string MailFolder => Path.Combine(dir, "App_Data", "Mail");

        /// <summary>A browser: keeps its cookies, reads pages and posts their forms back.</summary>
        public Browser Browse()
        {
            // Each call gives a new browser with an empty cookie jar, so a sign-in does not carry
            // over to other browsers.
            return new Browser("http://127.0.0.1:" + port);
        }
    }

    public sealed class Browser
    {
        private readonly HttpClient client;
        private readonly string baseUrl;

        public Browser(string baseUrl)
        {
            this.baseUrl = baseUrl;
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true });
            client.Timeout = TimeSpan.FromMinutes(3);
        }

        /// <summary>
        /// Holds the final request URI after any redirects; Post resolves the form action against
        /// it.
        /// </summary>
        public string Url { get; private set; }

        public HttpStatusCode Status { get; private set; }

        public string Html { get; private set; }

        public Browser Get(string url)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Absolute(url)));
        }

        /// <summary>Posts the page's form back with its hidden fields, the given fields and the event target (and a file: field, name, text).</summary>
        public Browser Post(IDictionary<string, string> fields, string eventTarget = "", string[] file = null)
        {
            var values = new Dictionary<string, string>();
            // Each hidden input with a double-quoted name is copied with its decoded value; the
            // event target and the given fields then override these.
            foreach (Match input in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                if (name != null) values[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
            }
            values["__EVENTTARGET"] = eventTarget;
            foreach (var field in fields) values[field.Key] = field.Value;
            // The form action is decoded and resolved against the last page's URL, so relative
            // actions work.
            string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            var uri = new Uri(new Uri(Url), action);
            HttpContent content = new FormUrlEncodedContent(values);
            // With a file, the same values go out as multipart parts, and the file is added with
            // field name file[0], file name file[1] and content file[2].
            if (file != null)
            {
                var form = new MultipartFormDataContent();
                foreach (var value in values) form.Add(new StringContent(value.Value), value.Key);
                form.Add(new StringContent(file[2]), file[0], file[1]);
                content = form;
            }
            return Send(new HttpRequestMessage(HttpMethod.Post, uri) { Content = content });
        }

        /// <summary>Posts the given fields to a URL, as a page's script does.</summary>
        public Browser PostTo(string url, IDictionary<string, string> fields)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, Absolute(url)) { Content = new FormUrlEncodedContent(fields) });
        }

        public Browser SignIn(string user, string password)
        {
            // Loading the login page first gives Post the form and its hidden fields to send back.
            Get("/Login.aspx");
            return Post(new Dictionary<string, string> { { "txtUsername", user }, { "txtPassword", password }, { "cmdLogin", "Login" } });
        }

        private Browser Send(HttpRequestMessage request)
        {
            // Blocks until the response arrives, stores its status, URL and body for later calls,
            // and returns the same instance so calls can chain.
            HttpResponseMessage response = client.SendAsync(request).Result;
            Status = response.StatusCode;
            Url = response.RequestMessage.RequestUri.ToString();
            Html = response.Content.ReadAsStringAsync().Result;
            return this;
        }

        private string Absolute(string url)
        {
            // A relative "Login.aspx" becomes the base URL plus "/Login.aspx"; a path already
            // starting with "/" gets no extra slash.
            return url.StartsWith("http") ? url : baseUrl + (url.StartsWith("/") ? "" : "/") + url;
        }

        private static string Attribute(string tag, string name)
        {
            // Requires whitespace before the name, so asking for "name" does not match
            // "data-name"; an attribute without a double-quoted value gives null.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }
    }
}

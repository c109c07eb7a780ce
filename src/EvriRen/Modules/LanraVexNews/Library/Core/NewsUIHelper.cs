using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Puts the module's scripts and style sheets into the page head and keeps the theme the module shows.
    /// A theme is a folder (e.g. ~/DesktopModules/LanraVexNews/Templates/Default/) holding [folder name].css and the
    /// optional style sheets; NewsBase creates a helper per call, so the theme is kept per module for the request.
    /// </summary>
    public class NewsUIHelper
    {
        private const string RegisteredResourcesKey = "LanraVexNews.RegisteredClientResources";
        private const string ThemeStateKey = "LanraVexNews.Theme.";

        private readonly NewsBase module;
        private readonly ThemeState theme;

        public NewsUIHelper(NewsBase module)
        {
            this.module = module;

            string key = ThemeStateKey + module.ModuleId;
            theme = HttpContext.Current.Items[key] as ThemeState;
            if (theme == null)
            {
                theme = new ThemeState();
                HttpContext.Current.Items[key] = theme;
            }
        }

        /// <summary>Name of the theme: the name of its folder and of its main style sheet.</summary>
        public string ThemeName
        {
            get { return theme.Name; }
        }

        /// <summary>Portal folder the theme belongs to: the Portals/[x]/ folder it lies in, else "_default".</summary>
        public string ThemePortal
        {
            get { return theme.Portal; }
        }

        /// <summary>URL of the theme folder, ending with "/".</summary>
        public string ThemeClientBaseDirectory
        {
            get { return theme.ClientDirectory; }
        }

        /// <summary>Physical path of the theme folder, ending with a directory separator.</summary>
        public string ThemeServerBaseDirectory
        {
            get { return theme.ServerDirectory; }
        }

        public void SetTheme(string themePath)
        {
            string path = themePath.EndsWith("/") ? themePath : themePath + "/";
            string[] segments = path.TrimEnd('/').Split('/');

            theme.Name = segments[segments.Length - 1];
            theme.ClientDirectory = module.ResolveUrl(path);

            string serverDirectory = HttpContext.Current.Server.MapPath(path);
            theme.ServerDirectory = serverDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? serverDirectory : serverDirectory + Path.DirectorySeparatorChar;

            theme.Portal = "_default";
            int portals = Array.FindIndex(segments, s => s.Equals("Portals", StringComparison.OrdinalIgnoreCase));
            if (portals != -1 && portals + 1 < segments.Length - 1)
            {
                theme.Portal = segments[portals + 1];
            }
        }

        /// <summary>Chooses the style sheet (a file of the theme folder, e.g. "Blue.css"); empty for none.</summary>
        public void SetStyleFromFilename(string styleFileName)
        {
            theme.StyleFile = string.IsNullOrEmpty(styleFileName) ? string.Empty : styleFileName.Trim();
        }

        /// <summary>Registers the theme's style sheet and the chosen style sheet, those of them that exist.</summary>
        public void LoadThemeAndStyle()
        {
            if (File.Exists(ThemeServerBaseDirectory + ThemeName + ".css"))
            {
                RegisterStyleSheet(ThemeClientBaseDirectory + ThemeName + ".css");
            }

            if (theme.StyleFile.Length > 0 && File.Exists(ThemeServerBaseDirectory + theme.StyleFile))
            {
                RegisterStyleSheet(ThemeClientBaseDirectory + theme.StyleFile);
            }
        }

        /// <summary>CSS class of the chosen style: "style_" and its file name without extension; empty for none.</summary>
        public string GenerateStyleClasses()
        {
            if (theme.StyleFile.Length == 0)
            {
                return string.Empty;
            }
            return "style_" + Path.GetFileNameWithoutExtension(theme.StyleFile);
        }

        /// <summary>Registers the module's copy of jQuery, followed by the script that names it for the module.</summary>
        public void RegisterJqueryScript(string aliasScript, string jqueryUrl)
        {
            if (!MarkRegistered(jqueryUrl))
            {
                return;
            }

            AddScriptToHead(module.Page, jqueryUrl, null);
            if (!string.IsNullOrEmpty(aliasScript))
            {
                AddScriptToHead(module.Page, null, aliasScript);
            }
        }

        public void RegisterScript(string url)
        {
            RegisterScript(module.Page, url);
        }

        /// <summary>Adds a script (by URL) to the head of the page, once per request.</summary>
        internal static void RegisterScript(Page page, string url)
        {
            if (MarkRegistered(url))
            {
                AddScriptToHead(page, url, null);
            }
        }

        /// <summary>Registers a script given by an application-relative path (~/...).</summary>
        public void ExplicitlyRegisterScript(string path)
        {
            RegisterScript(module.ResolveUrl(path));
        }

        public void RegisterStyleSheet(string url)
        {
            if (!MarkRegistered(url))
            {
                return;
            }

            HtmlLink link = new HtmlLink();
            link.Href = url;
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            module.Page.Header.Controls.Add(link);
        }

        /// <summary>Registers the jQuery UI date picker and, for a locale, its translation.</summary>
        public void LoadDatePicker(string controlPath, string localeCode)
        {
            RegisterStyleSheet(controlPath + "css/jqui/jquery-ui.min.css");
            RegisterScript(controlPath + "js/jquery-ui.min.js");
            if (!string.IsNullOrEmpty(localeCode))
            {
                RegisterScript(controlPath + "js/jqui/i18n/datepicker-" + localeCode + ".js");
            }
        }

        private static void AddScriptToHead(Page page, string src, string body)
        {
            HtmlGenericControl script = new HtmlGenericControl("script");
            script.Attributes["type"] = "text/javascript";
            if (src != null)
            {
                script.Attributes["src"] = src;
            }
            else
            {
                script.InnerHtml = body;
            }
            page.Header.Controls.Add(script);
        }

        /// <summary>Notes a resource for the page; false when it was already registered.</summary>
        private static bool MarkRegistered(string url)
        {
            HashSet<string> registered = HttpContext.Current.Items[RegisteredResourcesKey] as HashSet<string>;
            if (registered == null)
            {
                registered = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                HttpContext.Current.Items[RegisteredResourcesKey] = registered;
            }
            return registered.Add(url);
        }

        private class ThemeState
        {
            public string Name = string.Empty;
            public string Portal = string.Empty;
            public string ClientDirectory = string.Empty;
            public string ServerDirectory = string.Empty;
            public string StyleFile = string.Empty;
        }
    }
}

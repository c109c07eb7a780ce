// Stand-in for DNN's DotNetNuke.Services.Localization.Localization: strings from .resx files on disk, and the page's language.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Web.Hosting;
using System.Xml;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Services.Localization
{
    public static class Localization
    {
        public static string SharedResourceFile
        {
            get { return "~/App_GlobalResources/SharedResources.resx"; }
        }

        // The value of key in the resource file, "" when missing. A key without "." is looked up as key + ".Text" when not found as given.
        // resourceFileRoot: a virtual path; "X.resx" as is, "X.ascx"/"X.aspx" get ".resx", any other root (a module control's
        // LocalResourceFile) gets ".ascx.resx".
        public static string GetString(string key, string resourceFileRoot)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(resourceFileRoot))
            {
                return string.Empty;
            }
            Dictionary<string, string> resources = GetResources(ResourceFileName(resourceFileRoot));
            string value;
            if (resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (key.IndexOf('.') < 0 && resources.TryGetValue(key + ".Text", out value))
            {
                return value;
            }
            return string.Empty;
        }

        // The request's "language" when the portal has it enabled, else the portal's default language.
        public static CultureInfo GetPageLocale(PortalSettings portalSettings)
        {
            string code = HttpContext.Current != null ? HttpContext.Current.Request.QueryString["language"] : null;
            if (string.IsNullOrEmpty(code) || !new LocaleController().GetLocales(portalSettings.PortalId).ContainsKey(code))
            {
                code = portalSettings.DefaultLanguage;
            }
            return new CultureInfo(code);
        }

        private static string ResourceFileName(string resourceFileRoot)
        {
            string lower = resourceFileRoot.ToLowerInvariant();
            if (lower.EndsWith(".resx"))
            {
                return resourceFileRoot;
            }
            if (lower.EndsWith(".ascx") || lower.EndsWith(".aspx"))
            {
                return resourceFileRoot + ".resx";
            }
            return resourceFileRoot + ".ascx.resx";
        }

        // Parsed <data name><value> pairs of one .resx, cached until the file changes; empty when the file does not exist.
        private static Dictionary<string, string> GetResources(string virtualPath)
        {
            string path = HostingEnvironment.MapPath(virtualPath);
            string cacheKey = "Localization:" + path;
            Dictionary<string, string> resources = HttpRuntime.Cache[cacheKey] as Dictionary<string, string>;
            if (resources != null)
            {
                return resources;
            }
            resources = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                foreach (XmlElement data in document.SelectNodes("/root/data"))
                {
                    XmlNode valueNode = data.SelectSingleNode("value");
                    resources[data.GetAttribute("name")] = valueNode != null ? valueNode.InnerText : string.Empty;
                }
                HttpRuntime.Cache.Insert(cacheKey, resources, new CacheDependency(path));
            }
            return resources;
        }
    }
}

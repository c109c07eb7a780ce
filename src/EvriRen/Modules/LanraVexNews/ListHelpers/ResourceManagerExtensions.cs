using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    public static class ResourceManagerExtensions
    {
        // same key as NewsUIHelper's, so that a script is added to the page once
        private const string RegisteredResourcesKey = "LanraVexNews.RegisteredClientResources";

        /// <summary>Adds a script (by URL) to the head of the manager's page, once per page.</summary>
        public static void RegisterScript(this System.Resources.ResourceManager resourceManager, string url)
        {
            HashSet<string> registered = HttpContext.Current.Items[RegisteredResourcesKey] as HashSet<string>;
            if (registered == null)
            {
                registered = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                HttpContext.Current.Items[RegisteredResourcesKey] = registered;
            }
            if (!registered.Add(url))
            {
                return;
            }

            HtmlGenericControl script = new HtmlGenericControl("script");
            script.Attributes["type"] = "text/javascript";
            script.Attributes["src"] = url;
            ((ResourceManager)resourceManager).Page.Header.Controls.Add(script);
        }
    }
}

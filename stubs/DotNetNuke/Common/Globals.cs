// Stand-in for DNN's DotNetNuke.Common.Globals: application path and the site's URLs (plain "Default.aspx?tabid=N&key=value" form).
using System.Text;
using System.Web;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Common
{
    public static class Globals
    {
        // "" when the site is the root application, else its virtual folder ("/site").
        public static string ApplicationPath
        {
            get { return HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/'); }
        }

        // Puts "http://" (or "https://" on a secure request) in front of a URL that has no scheme.
        public static string AddHTTP(string strURL)
        {
            if (!string.IsNullOrEmpty(strURL) && strURL.IndexOf("mailto:") == -1 && strURL.IndexOf("://") == -1 && strURL.IndexOf("~") == -1 && strURL.IndexOf("\\\\") == -1)
            {
                bool secure = HttpContext.Current != null && HttpContext.Current.Request.IsSecureConnection;
                strURL = (secure ? "https://" : "http://") + strURL;
            }
            return strURL;
        }

        public static string NavigateURL(int tabID)
        {
            return NavigateURL(tabID, string.Empty);
        }

        public static string NavigateURL(string controlKey)
        {
            return NavigateURL(PortalSettings.Current.ActiveTab.TabID, controlKey);
        }

        public static string NavigateURL(string controlKey, params string[] additionalParameters)
        {
            return NavigateURL(PortalSettings.Current.ActiveTab.TabID, controlKey, additionalParameters);
        }

        // "/Default.aspx?tabid=N[&ctl=controlKey][&param...]"; empty parameters are left out.
        public static string NavigateURL(int tabID, string controlKey, params string[] additionalParameters)
        {
            StringBuilder url = new StringBuilder(ApplicationPath + "/Default.aspx?tabid=" + tabID);
            if (!string.IsNullOrEmpty(controlKey))
            {
                url.Append("&ctl=" + controlKey);
            }
            if (additionalParameters != null)
            {
                foreach (string parameter in additionalParameters)
                {
                    if (!string.IsNullOrEmpty(parameter))
                    {
                        url.Append("&" + parameter);
                    }
                }
            }
            return url.ToString();
        }

        // The sign-in page; returnUrl comes URL-encoded from the caller.
        public static string LoginURL(string returnUrl, bool overrideSetting)
        {
            return ApplicationPath + "/Login.aspx" + (string.IsNullOrEmpty(returnUrl) ? string.Empty : "?returnurl=" + returnUrl);
        }

        // The stand-in has no registration form: registering goes through the sign-in page.
        public static string RegisterURL(string returnUrl, string originalURL)
        {
            return LoginURL(returnUrl, false);
        }

        public static string UserProfileURL(int userId)
        {
            return NavigateURL(PortalSettings.Current.UserTabId, string.Empty, "userId=" + userId);
        }
    }
}

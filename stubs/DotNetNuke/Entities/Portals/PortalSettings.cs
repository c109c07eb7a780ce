// Stand-in for DNN's DotNetNuke.Entities.Portals.PortalSettings: the settings of the portal and the active tab of the current request.
using System;
using System.Data;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Data;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        private PortalSettings(DataRow portal, TabInfo activeTab)
        {
            PortalId = Convert.ToInt32(portal["PortalID"]);
            PortalName = portal["PortalName"].ToString();
            HomeDirectory = Globals.ApplicationPath + "/" + portal["HomeDirectory"].ToString().Replace("\\", "/").TrimStart('/');
            if (!HomeDirectory.EndsWith("/"))
            {
                HomeDirectory += "/";
            }
            AdministratorRoleName = portal["AdministratorRoleName"].ToString();
            DefaultLanguage = portal["DefaultLanguage"].ToString();
            TimeZone = TimeZoneInfo.FindSystemTimeZoneById(portal["TimeZone"].ToString());
            UserTabId = portal["UserTabID"] == DBNull.Value ? -1 : Convert.ToInt32(portal["UserTabID"]);
            ActiveTab = activeTab;
        }

        public int PortalId { get; private set; }

        public string PortalName { get; private set; }

        // Web path of the portal's files, e.g. "/Portals/0/".
        public string HomeDirectory { get; private set; }

        public string AdministratorRoleName { get; private set; }

        public string DefaultLanguage { get; private set; }

        public TimeZoneInfo TimeZone { get; private set; }

        public int UserTabId { get; private set; }

        // The tab the request shows (query string "tabid", else the portal's first tab); null when "tabid" names no tab.
        public TabInfo ActiveTab { get; private set; }

        // DNN keeps the request's portal settings in HttpContext.Items["PortalSettings"]; built on first use.
        public static PortalSettings Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    return null;
                }
                PortalSettings settings = context.Items["PortalSettings"] as PortalSettings;
                if (settings == null)
                {
                    settings = Load(context.Request.QueryString["tabid"]);
                    context.Items["PortalSettings"] = settings;
                }
                return settings;
            }
        }

        private static PortalSettings Load(string tabIdValue)
        {
            TabInfo tab = null;
            int tabId;
            if (!string.IsNullOrEmpty(tabIdValue) && int.TryParse(tabIdValue, out tabId))
            {
                tab = new TabController().GetTab(tabId, -1, false);
            }
            const string portalQuery = "SELECT p.*, r.[RoleName] AS [AdministratorRoleName] FROM [Portals] p LEFT JOIN [Roles] r ON r.[RoleID] = p.[AdministratorRoleID] ";
            // With no tab, this stub takes the portal with the lowest PortalID, while DNN picks
            // the portal from the alias of the requested host name.
            DataRow portal = tab != null
                ? DataProvider.QueryRow(portalQuery + "WHERE p.[PortalID] = @p0", tab.PortalID)
                : DataProvider.QueryRow(portalQuery + "ORDER BY p.[PortalID] LIMIT 1");
            if (string.IsNullOrEmpty(tabIdValue))
            {
                // Only a missing or empty tabid falls back here, to the first tab by TabOrder,
                // while DNN opens the portal's home tab when one is set.
                tab = TabController.GetFirstTab(Convert.ToInt32(portal["PortalID"]));
            }
            return new PortalSettings(portal, tab);
        }
    }
}

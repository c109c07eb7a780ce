// Stand-in for DNN's DotNetNuke.Entities.Tabs.TabController: page lookups in the Tabs table.
using System;
using System.Data;
using DotNetNuke.Data;

namespace DotNetNuke.Entities.Tabs
{
    public class TabController
    {
        // DNN looks the tab up by id whatever the portal; ignoreCache does not matter here (no cache).
        public TabInfo GetTab(int tabId, int portalId, bool ignoreCache)
        {
            return FillTab(DataProvider.QueryRow("SELECT * FROM [Tabs] WHERE [TabID] = @p0", tabId));
        }

        internal static TabInfo GetFirstTab(int portalId)
        {
            return FillTab(DataProvider.QueryRow("SELECT * FROM [Tabs] WHERE [PortalID] = @p0 ORDER BY [TabOrder], [TabID] LIMIT 1", portalId));
        }

        private static TabInfo FillTab(DataRow row)
        {
            if (row == null)
            {
                return null;
            }
            TabInfo tab = new TabInfo();
            tab.TabID = Convert.ToInt32(row["TabID"]);
            tab.PortalID = Convert.ToInt32(row["PortalID"]);
            tab.TabName = row["TabName"].ToString();
            tab.Title = row["Title"].ToString();
            return tab;
        }
    }
}

// Stand-in for DNN's DotNetNuke.Entities.Tabs.TabInfo: one page of a portal.
namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID { get; set; }

        public int PortalID { get; set; }

        public string TabName { get; set; }

        public string Title { get; set; }
    }
}

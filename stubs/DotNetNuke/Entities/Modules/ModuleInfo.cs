// Stand-in for DNN's DotNetNuke.Entities.Modules.ModuleInfo: one module instance on a tab.
using DotNetNuke.Entities.Content;

namespace DotNetNuke.Entities.Modules
{
    public class ModuleInfo : ContentItem
    {
        public int ModuleID { get; set; }

        public int TabID { get; set; }

        public int PortalID { get; set; }

        public string ModuleTitle { get; set; }

        // DNN keeps this in ModuleControl.ControlSrc: the .ascx path relative to the site root.
        public string ControlSrc { get; set; }
    }
}

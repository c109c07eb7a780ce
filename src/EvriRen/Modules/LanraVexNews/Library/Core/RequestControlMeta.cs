using EvriRen.Modules.LanraVexNews.Common.View;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>The control a list is rendered for: its kind, page, module and whether it shows all categories.</summary>
    public class RequestControlMeta
    {
        public RequestControlMeta(NewsControlType controlType, int tabId, int moduleId, bool showAllCategories)
        {
            ControlType = controlType;
            TabId = tabId;
            ModuleId = moduleId;
            ShowAllCategories = showAllCategories;
        }

        public NewsControlType ControlType { get; private set; }

        public int TabId { get; private set; }

        public int ModuleId { get; private set; }

        public bool ShowAllCategories { get; private set; }
    }
}

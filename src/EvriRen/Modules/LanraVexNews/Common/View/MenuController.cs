using System;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a category menu module, whose links filter the list by category: its module settings rows.</summary>
    public partial class MenuController
    {
        public MenuSettings GetMenuSettings(int portalId, int moduleId, bool loadDefaults)
        {
            return new MenuSettings
            {
                ModuleID = moduleId,
                ShowAllCategories = true,
                CountArticles = true,
                CountEvents = true,
                EventsFilterType = new SettingsController().GetModuleSettings(null, moduleId).EventsFilterType,
                PermissionSourceID = moduleId
            };
        }
    }
}

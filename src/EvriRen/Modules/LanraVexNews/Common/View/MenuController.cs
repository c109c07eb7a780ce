using System;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Settings of a category menu module, whose links filter the list by category.</summary>
    public partial class MenuController
    {
        public MenuSettings GetMenuSettings(int portalId, int moduleId, bool loadDefaults)
        {
            throw new NotImplementedException("Filter by category / archive control");
        }
    }
}

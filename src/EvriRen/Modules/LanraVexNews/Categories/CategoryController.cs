using System;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Common.View;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>Category menus.</summary>
    public static class CategoryController
    {
        /// <summary>The menu's categories with the number of articles/events each holds.</summary>
        public static List<Category> ItemsForCategoryMenuWithFilterAndCount(PortalSettings portalSettings, UserInfo user, MenuController.MenuSettings menuSettings, string localeCode, int tabId, int moduleId, bool countItems, int socialUserId, int socialGroupId)
        {
            throw new NotImplementedException("Category header, description and image in the list");
        }
    }
}

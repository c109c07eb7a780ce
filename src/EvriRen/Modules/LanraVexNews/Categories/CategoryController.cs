/*
 * Builds the category menu's items by reading every category id of the portal from
 * LanraVexNews_Categories and, when counting is asked for, running one category-menu list query
 * per category through NewsDataController to take its whole-list item count. The module's settings
 * supply the base list settings, and the menu's events filter is laid over them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>Category menus.</summary>
    public static class CategoryController
    {
        /// <summary>The portal's categories with the number of visible articles/event dates each holds (its sub-categories' included).</summary>
        public static List<Category> ItemsForCategoryMenuWithFilterAndCount(PortalSettings portalSettings, UserInfo user, MenuController.MenuSettings menuSettings, string localeCode, int tabId, int moduleId, bool countItems, int socialUserId, int socialGroupId)
        {
            // The menu's EventsFilterType replaces the module's own, so the counts follow the
            // menu's choice of all or only future event dates.
            SettingsController.NewsSettings settings = new SettingsController().GetModuleSettings(null, moduleId);
            settings.EventsFilterType = menuSettings.EventsFilterType;
            // For example, CountEvents true with CountArticles false gives EventInformation, and
            // CountEvents false gives ArticlesOnly whatever CountArticles says.
            DisplayListType listType = menuSettings.CountEvents ? (menuSettings.CountArticles ? DisplayListType.All : DisplayListType.EventInformation) : DisplayListType.ArticlesOnly;
            NewsDataController data = new NewsDataController(portalSettings, user, false);
            List<Category> items = new List<Category>();
            foreach (DataRow row in DataConnection.ExecuteTable("SELECT [CategoryID] FROM [LanraVexNews_Categories] WHERE [PortalID] = @PortalID", "@PortalID", portalSettings.PortalId).Rows)
            {
                int categoryId = Convert.ToInt32(row["CategoryID"]);
                int count = countItems ? data.DisplayListByCategoryMenu(settings, null, 1, 0, socialUserId, socialGroupId, false, categoryId, listType, menuSettings.EventsFilterType, null).AllItemsCountForPageing : 0;
                // With countItems false every count is 0, so a category is listed only when
                // ShowEmptyCategories is set.
                if (count > 0 || menuSettings.ShowEmptyCategories)
                {
                    items.Add(new Category { CategoryID = categoryId, Count = count });
                }
            }
            return items;
        }
    }
}

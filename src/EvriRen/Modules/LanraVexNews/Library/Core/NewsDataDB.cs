using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article data shared by several views.
    /// </summary>
    public static class NewsDataDB
    {
        /// <summary>The categories the user may view in the module (who may not view all): those whose category-level permission rows (of the module, or of the portal with PermissionsPMSource) name one of the user's roles.</summary>
        public static List<Category> GetViewCategories(int moduleID, int portalID, int userID, bool permissionsPMSource)
        {
            UserInfo user = new UserController().GetUser(portalID, userID) ?? new UserInfo();
            DataTable rows = DataConnection.ExecuteTable("SELECT [CategoryID], [RoleName] FROM [LanraVexNews_Permissions] WHERE [PortalID] = @PortalID AND [ModuleID] = @ModuleID AND [CategoryID] IS NOT NULL",
                "@PortalID", portalID, "@ModuleID", permissionsPMSource ? -1 : moduleID);
            return rows.Rows.Cast<DataRow>().Where(row => PermissionsController.IsInRole(user, Convert.ToString(row["RoleName"])))
                .Select(row => Convert.ToInt32(row["CategoryID"])).Distinct().Select(id => new Category { CategoryID = id }).ToList();
        }
    }
}

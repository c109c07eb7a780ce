using System;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// What a user may do in a module. Permissions are rows of LanraVexNews_Permissions granting a permission
    /// (PermissionName) to a role (RoleName) in a module (ModuleID; -1 for the portal's shared permissions, used when
    /// the module setting PermissionsPMSource is set), optionally for one category (CategoryID). Role names "All Users",
    /// "Registered Users" and "Unauthenticated Users" match by sign-in state. Portal administrators and super users
    /// may do everything; a module without any row gives everyone the view permissions (AllowToComment,
    /// ShowAllCategories, DocumentDownload, EventRegistration).
    /// </summary>
    public partial class PermissionsController
    {
        public const string AllUsersRole = "All Users";
        public const string RegisteredUsersRole = "Registered Users";
        public const string UnauthenticatedUsersRole = "Unauthenticated Users";

        public Permissions GetPermissions(PortalSettings portalSettings, UserInfo user, SettingsController.NewsModuleSettings moduleSettings)
        {
            Permissions permissions = new Permissions();
            if (user.IsSuperUser || user.IsInRole(portalSettings.AdministratorRoleName))
            {
                permissions.AddArticleToAll = true;
                permissions.AddEditCategories = true;
                permissions.AllowToComment = true;
                permissions.ApproveArticles = true;
                permissions.ApproveComments = true;
                permissions.DocumentDownload = true;
                permissions.EventRegistration = true;
                permissions.ShowAllCategories = true;
                return permissions;
            }

            DataTable rows = DataConnection.ExecuteTable(
                "SELECT [RoleName], [PermissionName] FROM [LanraVexNews_Permissions] WHERE [PortalID] = @PortalID AND [ModuleID] = @ModuleID AND [CategoryID] IS NULL",
                "@PortalID", portalSettings.PortalId, "@ModuleID", moduleSettings.PermissionsPMSource ? -1 : moduleSettings.ModuleID);
            if (rows.Rows.Count == 0)
            {
                permissions.AllowToComment = true;
                permissions.ShowAllCategories = true;
                permissions.DocumentDownload = true;
                permissions.EventRegistration = true;
                return permissions;
            }

            foreach (DataRow row in rows.Rows)
            {
                if (!IsInRole(user, Convert.ToString(row["RoleName"])))
                {
                    continue;
                }
                switch (Convert.ToString(row["PermissionName"]))
                {
                    case "AddArticleToAll": permissions.AddArticleToAll = true; break;
                    case "AddEditCategories": permissions.AddEditCategories = true; break;
                    case "AllowToComment": permissions.AllowToComment = true; break;
                    case "ApproveArticles": permissions.ApproveArticles = true; break;
                    case "ApproveComments": permissions.ApproveComments = true; break;
                    case "DocumentDownload": permissions.DocumentDownload = true; break;
                    case "EventRegistration": permissions.EventRegistration = true; break;
                    case "ShowAllCategories": permissions.ShowAllCategories = true; break;
                }
            }
            return permissions;
        }

        /// <summary>
        /// What the user's dashboard offers besides the administrator links: adding articles to some categories
        /// (a category-level "AddArticle" row for one of the user's roles) and managing event registrations (an event
        /// with sign-up among the articles the user may edit).
        /// </summary>
        public static DashBoardPermissions GetCanAddEditArticles(int portalId, bool permissionsPMSource, int moduleId, int userId, bool isAdministrator, bool addArticleToAll, bool userCanEditOnlyTheirArticles)
        {
            DashBoardPermissions result = new DashBoardPermissions();

            if (isAdministrator || addArticleToAll)
            {
                result.HasEditCategories = true;
            }
            else if (userId > 0)
            {
                UserInfo user = new UserController().GetUser(portalId, userId);
                DataTable rows = DataConnection.ExecuteTable(
                    "SELECT DISTINCT [RoleName] FROM [LanraVexNews_Permissions] WHERE [PortalID] = @PortalID AND [ModuleID] = @ModuleID AND [CategoryID] IS NOT NULL AND [PermissionName] = 'AddArticle'",
                    "@PortalID", portalId, "@ModuleID", permissionsPMSource ? -1 : moduleId);
                foreach (DataRow row in rows.Rows)
                {
                    if (user != null && IsInRole(user, Convert.ToString(row["RoleName"])))
                    {
                        result.HasEditCategories = true;
                        break;
                    }
                }
            }

            if (isAdministrator || result.HasEditCategories)
            {
                bool allArticles = isAdministrator || (addArticleToAll && !userCanEditOnlyTheirArticles);
                object count = DataConnection.ExecuteScalar(
                    "SELECT COUNT(*) FROM [LanraVexNews_Events] e INNER JOIN [LanraVexNews_Articles] a ON a.[ArticleID] = e.[ArticleID] " +
                    "WHERE a.[PortalID] = @PortalID AND e.[EventType] IS NOT NULL AND (@AllArticles = 1 OR a.[UserID] = @UserID)",
                    "@PortalID", portalId, "@AllArticles", allArticles ? 1 : 0, "@UserID", userId);
                result.ExistsEventWithRegistration = Convert.ToInt64(count) > 0;
            }
            return result;
        }

        internal static bool IsInRole(UserInfo user, string roleName)
        {
            if (roleName == AllUsersRole)
            {
                return true;
            }
            if (roleName == UnauthenticatedUsersRole)
            {
                return user.UserID == -1;
            }
            if (user.UserID == -1)
            {
                return false;
            }
            return roleName == RegisteredUsersRole || user.IsInRole(roleName);
        }
    }
}

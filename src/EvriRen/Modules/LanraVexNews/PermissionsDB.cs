using System;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>Per-article permissions: rows of LanraVexNews_ArticlePermissions granting a permission to a role.</summary>
    public static class PermissionsDB
    {
        /// <summary>The user (or an administrator) may download the documents of the article.</summary>
        public static bool HasDocumentDownloadPermissionsByArtilcePermissions(int portalId, int articleId, int userId, bool isAdminOrSuperUser)
        {
            return isAdminOrSuperUser || HasArticlePermission(portalId, articleId, userId, "DocumentDownload");
        }

        /// <summary>The user may register for the event of the article.</summary>
        public static bool HasRegistrationPermissionsByArtilcePermissions(int portalId, int articleId, int userId)
        {
            return HasArticlePermission(portalId, articleId, userId, "EventRegistration");
        }

        /// <summary>One of the user's roles (a visitor's: the unauthenticated ones) has the permission on the article.</summary>
        private static bool HasArticlePermission(int portalId, int articleId, int userId, string permissionName)
        {
            UserInfo user = userId > 0 ? new UserController().GetUser(portalId, userId) : new UserInfo();
            foreach (System.Data.DataRow row in DataConnection.ExecuteTable("SELECT [RoleName] FROM [LanraVexNews_ArticlePermissions] WHERE [ArticleID] = @ArticleID AND [PermissionName] = @PermissionName",
                "@ArticleID", articleId, "@PermissionName", permissionName).Rows)
            {
                if (user != null && PermissionsController.IsInRole(user, Convert.ToString(row["RoleName"])))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

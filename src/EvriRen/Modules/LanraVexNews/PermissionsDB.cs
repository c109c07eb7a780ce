using System;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>Per-article permissions (the roles an article grants).</summary>
    public static class PermissionsDB
    {
        /// <summary>The user (or an administrator) may download the documents of the article.</summary>
        public static bool HasDocumentDownloadPermissionsByArtilcePermissions(int portalId, int articleId, int userId, bool isAdminOrSuperUser)
        {
            throw new NotImplementedException("Article documents / downloads");
        }

        /// <summary>The user may register for the event of the article.</summary>
        public static bool HasRegistrationPermissionsByArtilcePermissions(int portalId, int articleId, int userId)
        {
            throw new NotImplementedException("Event registration form (tickets, custom fields)");
        }
    }
}

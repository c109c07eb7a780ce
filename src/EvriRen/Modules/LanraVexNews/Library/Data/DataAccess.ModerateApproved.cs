/*
 * Carries, as plain settable properties with no logic of their own, the portal, user, article and
 * news module identifiers together with the permission flags that a request to change an article's
 * approval is judged by.
 */
namespace EvriRen.Modules.LanraVexNews.Library.Data
{
    public static partial class DataAccess
    {
        /// <summary>A request to toggle an article's approval, with what the user may do.</summary>
        public class ModerateApproved
        {
            public int PortalID { get; set; }

            public int UserID { get; set; }

            public int ArticleID { get; set; }

            public int NewsModuleID { get; set; }

            public bool Perm_ViewAllCategores { get; set; }

            public bool AdminOrSuperUser { get; set; }

            public bool UserCanApprove { get; set; }

            public bool PermissionSettingsSource { get; set; }

            public bool ForceState { get; set; }
        }
    }
}

/*
 * Carries the module-wide flags that GetPermissions fills: all of them for administrators and
 * super users, only the four view flags when the module has no permission rows, otherwise those
 * named by rows matching the user's roles.
 */
namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class PermissionsController
    {
        /// <summary>A user's permissions in a module (see PermissionsController).</summary>
        public class Permissions
        {
            /// <summary>
            /// Set by an "AddArticleToAll" row or administrator rights; GetCanAddEditArticles then
            /// grants HasEditCategories without checking category-level "AddArticle" rows.
            /// </summary>
            public bool AddArticleToAll { get; set; }

            public bool AddEditCategories { get; set; }

            public bool AllowToComment { get; set; }

            public bool ApproveArticles { get; set; }

            public bool ApproveComments { get; set; }

            public bool DocumentDownload { get; set; }

            public bool EventRegistration { get; set; }

            public bool ShowAllCategories { get; set; }
        }
    }
}

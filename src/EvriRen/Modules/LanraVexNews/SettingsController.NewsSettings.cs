/*
 * Holds every setting of one module instance as properties with starting defaults.
 * SettingsController.GetModuleSettings creates it, sets ModuleID, then overwrites each property
 * whose name matches a LanraVexNews_ModuleSettings row, ignoring case. Strings are kept as stored,
 * bools are parsed, enums are parsed ignoring case, and ints go through Convert.ChangeType with
 * the invariant culture. A row with a NULL value leaves the default in place.
 */
using EvriRen.Modules.LanraVexNews.ListHelpers;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class SettingsController
    {
        /// <summary>
        /// All settings of a module instance: the list settings of NewsModuleSettings plus those of the article view,
        /// comments and scripts. Same storage and defaults rule as NewsModuleSettings.
        /// </summary>
        public class NewsSettings : NewsModuleSettings
        {
            // list
            public MainNewsPaginationType MainNewsPaginationType { get; set; } = MainNewsPaginationType.Paged;
            /// <summary>
            /// For this and every other bool here, only "1", "true" or "on" (any case) reads as
            /// true, so a stored "yes" or "0" gives false.
            /// </summary>
            public bool ShowRSSLink { get; set; } = false;
            public bool ControlBarInArticleList { get; set; } = true;
            public bool ControlBarInArticleDetails { get; set; } = true;
            public bool ReplaceDNNSharpMyTokens { get; set; } = false;
            public string ArticleListDisplayStyle { get; set; } = string.Empty;
            public string ArticleListTemplateGroup { get; set; } = string.Empty;

            // article view
            public string TemplatesFolderDetails { get; set; } = "Default";
            public string ArticleDetailsTheme { get; set; } = "ArticleDetails.html";
            public string ArticleDetailsDisplayStyle { get; set; } = string.Empty;
            public string ArticleDetailsTemplateGroup { get; set; } = string.Empty;
            public bool EnableThemeChange { get; set; } = false;
            /// <summary>
            /// With MainImageHeight, 800 by 600 holds until a row sets them; a stored "800px" makes
            /// Convert.ChangeType throw while the settings are read.
            /// </summary>
            public int MainImageWidth { get; set; } = 800;
            public int MainImageHeight { get; set; } = 600;
            public bool UseGalleryDefault { get; set; } = true;
            public bool EnableArticleVoting { get; set; } = false;
            public bool PassCategoryID { get; set; } = false;
            public bool UserIDInLink { get; set; } = false;
            public bool UserCanEditOnlyTheirArticles { get; set; } = false;
            public bool AuthorsCanEditTheirOwnProfile { get; set; } = false;

            // comments
            public bool AllowArticleComments { get; set; } = true;
            public bool ApproveComments { get; set; } = false;
            public string ArticleCommentsTemplate { get; set; } = "Comments.html";
            public string CommentsAvatarProvider { get; set; } = "0";
            public int CommentsPageSize { get; set; } = 0;
            public int CommentsSortingOrder { get; set; } = 0;
            public bool ShowThreadedComments { get; set; } = false;
            public bool ShowWrittenComments { get; set; } = false;
            public bool ShowCommentsFromAllPortals { get; set; } = false;
            public bool EnableCAPTCHA { get; set; } = false;
            public bool EnableJournalComment { get; set; } = false;
            public bool DisqusOnline { get; set; } = true;
            /// <summary>
            /// Kept as a string, so a stored value is taken as it is, with no check that it is a
            /// number.
            /// </summary>
            public string FacebookNumOfComments { get; set; } = "10";
            public string FacebookColorScheme { get; set; } = "light";
        }
    }
}

/*
 * Groups one module instance's settings as settable properties whose initializers supply the
 * defaults, so a new object already carries every default and only found values need overwriting.
 * The list helpers read NumberOfPosts as the page size and raise it to at least 1.
 * TokenAnalizerOptions passes ReplaceDNNTokens on to the token passes.
 */
using EvriRen.Modules.LanraVexNews.Common.View;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class SettingsController
    {
        /// <summary>
        /// The settings of one module instance. Each property is a setting of the same name; its initial value is the
        /// default used when the module has no row for it.
        /// </summary>
        public class NewsModuleSettings
        {
            /// <summary>The module the settings belong to (not a stored setting).</summary>
            public int ModuleID { get; internal set; }

            // list: what is listed, in which order, how many per page
            public bool ShowArticles { get; set; } = true;
            public bool ShowOnlyEvents { get; set; } = false;
            /// <summary>
            /// The default has the form of an SQL ORDER BY clause, sorting by publish date with the
            /// newest first.
            /// </summary>
            public string OrderPosts { get; set; } = "PublishDate DESC";
            /// <summary>
            /// This is the page size for ArticleListPaging and CalculateListArticlesFromTo, both of
            /// which raise 0 or a negative value to 1, so a stored 0 lists one item per page.
            /// </summary>
            public int NumberOfPosts { get; set; } = 10;
            public EventsFilterType EventsFilterType { get; set; } = EventsFilterType.AllFutureEvents;
            public string PastEventsLimit { get; set; } = string.Empty;
            public int PastEventsLimitDays { get; set; } = 0;
            public bool ShowAllCategories { get; set; } = true;
            public bool ShowAllAuthors { get; set; } = true;
            public bool HideUnlocalizedItems { get; set; } = false;
            public int ModuleBoundToCategory { get; set; } = -1;
            public bool AutoAddChildCategories { get; set; } = false;
            public string ArticleDisplayControl { get; set; } = "0";
            public bool ShowInAllModules { get; set; } = false;
            public bool IsSocialInstance { get; set; } = false;
            public bool FilterByArticleID { get; set; } = false;
            public string FilterByArticleIDs { get; set; } = string.Empty;
            public bool FilterByArticlesOpenArticleDetails { get; set; } = false;
            /// <summary>
            /// All the open-first-article flags start off.
            /// </summary>
            public bool OpenFirstArticle { get; set; } = false;
            public bool OpenFirstArticleByDate { get; set; } = false;
            public bool OpenArticleByDateIfThereIsOnlyOne { get; set; } = false;
            public bool OpenCategoryFirstArticle { get; set; } = false;
            public bool OpenCategoryArticleIfThereIsOnlyOne { get; set; } = false;
            public bool OpenArticleLinkInListMode { get; set; } = false;
            public string OpenLinksInPage { get; set; } = "Current";
            public bool DynamicModuleConatinerTitle { get; set; } = false;

            // permissions: false = this module's own permissions, true = the portal's
            public bool PermissionsPMSource { get; set; } = false;
            public bool ArticlePMSource { get; set; } = false;
            public bool QueryModulePermissions { get; set; } = false;
            public bool QueryPermissionsPerArticles { get; set; } = false;

            // theme and layout
            public string TemplatesFolder { get; set; } = "Default";
            /// <summary>
            /// The list template is given as a file name, ArticleList.html by default.
            /// ThemePMSource starts false, like the permission-source flags above.
            /// </summary>
            public string ArticleListTheme { get; set; } = "ArticleList.html";
            public bool ThemePMSource { get; set; } = false;
            public string CustomResxFolder { get; set; } = string.Empty;
            public bool DisplayAsTable { get; set; } = false;
            public int PostColumns { get; set; } = 1;
            /// <summary>
            /// ColumnWidth is text and carries its unit, as in the default "100%" for the single
            /// default column.
            /// </summary>
            public string ColumnWidth { get; set; } = "100%";
            public bool ReplaceDNNTokens { get; set; } = false;

            // images
            public int ThumbImageWidth { get; set; } = 200;
            public int ThumbImageHeight { get; set; } = 150;
            public bool ShrinkThumb { get; set; } = false;
            public bool ShrinkMain { get; set; } = false;
            public string CropResizeMode { get; set; } = "center";
            /// <summary>
            /// JPEG quality uses the usual 0–100 scale, with 90 as the default.
            /// </summary>
            public int ArticleImageJpegQuality { get; set; } = 90;
            public bool EnableWebpImages { get; set; } = false;

            // article parts
            public bool EnableRelatedArticles { get; set; } = false;
            /// <summary>
            /// This is the only option in this group that starts on.
            /// </summary>
            public bool CFShowOnlyFilledItems { get; set; } = true;
            public bool ShowAuthorsProfile { get; set; } = false;
            public bool AuthorProfileUseHtmlEditor { get; set; } = false;
            public bool ShowDocumentsWithoutPermissions { get; set; } = false;

            // comments
            public bool AllowComments { get; set; } = true;
            /// <summary>
            /// Comments are on by default with the source text "WrittenInDNN"; the Disqus and
            /// Facebook identifiers below stay empty until set.
            /// </summary>
            public string CommentsSource { get; set; } = "WrittenInDNN";
            public bool ShowCommentsRating { get; set; } = false;
            public string DisqusID { get; set; } = string.Empty;
            public string FacebookID { get; set; } = string.Empty;
            public string FacebookUserID { get; set; } = string.Empty;

            // contact form
            public bool ContactFormAddArticleTitleToSubject { get; set; } = true;
            public bool ContactFormEnableCaptcha { get; set; } = false;
            public bool ContactFormCompanyVisible { get; set; } = false;
            public bool ContactFormCompanyRequired { get; set; } = false;
            public bool ContactFormStreetVisible { get; set; } = false;
            public bool ContactFormStreetRequired { get; set; } = false;
            public bool ContactFormCityVisible { get; set; } = false;
            public bool ContactFormCityRequired { get; set; } = false;
            public bool ContactFormRegionVisible { get; set; } = false;
            public bool ContactFormRegionRequired { get; set; } = false;
            public bool ContactFormCountryVisible { get; set; } = false;
            public bool ContactFormCountryRequired { get; set; } = false;
            public bool ContactFormPostalCodeVisible { get; set; } = false;
            public bool ContactFormPostalCodeRequired { get; set; } = false;
            public bool ContactFormTelephoneVisible { get; set; } = false;
            public bool ContactFormTelephoneRequired { get; set; } = false;
            public bool ContactFormMobileVisible { get; set; } = false;
            public bool ContactFormMobileRequired { get; set; } = false;
            public bool ContactFormWebsiteVisible { get; set; } = false;
            public bool ContactFormWebsiteRequired { get; set; } = false;
            public bool ContactFormTermsAndConditionsAgreement { get; set; } = false;
            public bool ContactFormEmailUseAgreement { get; set; } = false;

            /// <summary>The token passes the list applies to each rendered item.</summary>
            public TokenAnalizerSettings TokenAnalizerOptions()
            {
                // Each call returns a new object. Only ReplaceDNNTokens is copied, and every other
                // TokenAnalizerSettings member keeps the value the object is created with.
                return new TokenAnalizerSettings { ReplaceDNNTokens = ReplaceDNNTokens };
            }
        }
    }
}

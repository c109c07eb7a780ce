using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.Library.Data;
using EvriRen.Modules.LanraVexNews.Workflows;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// An article (row of LanraVexNews_Articles) as the list and the article view show it. An event article listed
    /// for one of its dates carries that date's RecurringID and EventInfo.
    /// </summary>
    public partial class Article
    {
        public int ArticleID { get; set; }

        public int PortalID { get; set; }

        /// <summary>The author (a DNN user); null when the article has none.</summary>
        public int? UserID { get; set; }

        /// <summary>Name shown as the author instead of the user's display name.</summary>
        public string AuthorAliasName { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Summary { get; set; }

        /// <summary>The article's text (the Article column, HTML-encoded).</summary>
        public string ArticleText { get; set; }

        public string ArticleImage { get; set; }

        /// <summary>The article's name in friendly URLs.</summary>
        public string TitleLink { get; set; }

        /// <summary>How the article opens: "Text" (its own details) or "External" (the link in DetailTypeData).</summary>
        public string DetailType { get; set; }

        public string DetailTypeData { get; set; }

        public string DetailMediaType { get; set; }

        public string DetailsTemplate { get; set; }

        public string DetailsTheme { get; set; }

        public string DisplayStyle { get; set; }

        public string CommentsTheme { get; set; }

        public bool Active { get; set; }

        public bool Approved { get; set; }

        public bool AllowComments { get; set; }

        /// <summary>The article has its own view/download permissions.</summary>
        public bool HasPermissions { get; set; }

        public bool EventArticle { get; set; }

        public int? ArticleGalleryID { get; set; }

        public DateTime PublishDate { get; set; }

        public DateTime? ExpireDate { get; set; }

        /// <summary>The event date (LanraVexNews_Events row) the article stands for; null for a plain article.</summary>
        public int? RecurringID { get; set; }

        public ArticleEventInfo EventInfo { get; set; }

        public List<Category> Categories { get; set; } = new List<Category>();

        public int NumberOfComments { get; set; }

        /// <summary>The current user may edit the article (its author, or an editor of all articles).</summary>
        public bool UserCanEdit { get; set; }

        public List<WorkflowStateViewMeta> WorkflowArticleStateList { get; set; } = new List<WorkflowStateViewMeta>();

        public List<RelatedArticle> _relatedArticleList = new List<RelatedArticle>();

        public ArticleDetailType ArticleDetailType
        {
            get
            {
                return string.Equals(DetailType, "External", StringComparison.OrdinalIgnoreCase) ? ArticleDetailType.External : ArticleDetailType.Text;
            }
        }

        /// <summary>For an event article, loads the event date to show: the one given, else the next one to come.</summary>
        public void CheckEventArticle(int? recurringId, string localeCode)
        {
            if (!EventArticle || (EventInfo != null && (!recurringId.HasValue || EventInfo.RecurringID == recurringId.Value)))
            {
                return;
            }
            ArticleEventInfo eventInfo = ArticleEventInfo.Load(ArticleID, recurringId) ?? ArticleEventInfo.Load(ArticleID, null);
            if (eventInfo != null)
            {
                EventInfo = eventInfo;
                RecurringID = eventInfo.RecurringID;
            }
        }

        public List<ArticleDocumentShortData> DocumentList(UserInfo user)
        {
            return DocumentDataDB.GetArticleDocumentsShortData(ArticleID, null, null, user.UserID);
        }

        public void RelatedArticleList(PortalSettings portalSettings, UserInfo user, bool daylightSavingTime, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions)
        {
            _relatedArticleList = new List<RelatedArticle>();
            DataTable table = DataConnection.ExecuteTable(
                "SELECT a.* FROM [LanraVexNews_RelatedArticles] r INNER JOIN [LanraVexNews_Articles] a ON a.[ArticleID] = r.[RelatedArticleID] " +
                "WHERE r.[ArticleID] = @ArticleID AND " + NewsDataController.VisibleCondition + " ORDER BY r.[Position], a.[PublishDate] DESC",
                "@ArticleID", ArticleID, "@PortalID", PortalID, "@Now", DateTime.UtcNow);
            foreach (DataRow row in table.Rows)
            {
                _relatedArticleList.Add(new RelatedArticle
                {
                    ArticleID = Convert.ToInt32(row["ArticleID"]),
                    PortalID = Convert.ToInt32(row["PortalID"]),
                    UserID = row["UserID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["UserID"]),
                    AuthorAliasName = Convert.ToString(row["AuthorAliasName"]),
                    Title = Convert.ToString(row["Title"]),
                    SubTitle = Convert.ToString(row["SubTitle"]),
                    Summary = Convert.ToString(row["Summary"]),
                    Article = Convert.ToString(row["Article"]),
                    ArticleImage = Convert.ToString(row["ArticleImage"]),
                    TitleLink = Convert.ToString(row["TitleLink"]),
                    DetailType = Convert.ToString(row["DetailType"]),
                    DetailTypeData = Convert.ToString(row["DetailTypeData"]),
                    CFGroupeID = row["CFGroupeID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["CFGroupeID"]),
                    PublishDate = DataConnection.ToDate(row["PublishDate"]).Value,
                    EventArticle = Convert.ToInt64(row["EventArticle"]) != 0,
                    Categories = CategoryDB.GetArticleCategories(Convert.ToInt32(row["ArticleID"]))
                });
            }
        }
    }
}

/*
 * Builds each list query from parts: the visibility rule, an optional raw SQL condition from the
 * caller, the social user and group filters, the event-date rule, and one of three FROM shapes.
 * The shape depends on whether plain articles, event dates or both are wanted. Every public list
 * method only supplies a condition and flags and ends in LoadList, some of them through
 * LoadFiltered. LoadList counts the whole list, reads one page, maps rows with ToArticle, and
 * fills categories with one extra query in LoadCategories.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>
    /// Reads the articles a module lists. A visitor sees the portal's articles that are active, approved, published
    /// (PublishDate passed) and not expired (no ExpireDate, or one to come), in the order of the module setting
    /// OrderPosts ("[column] ASC|DESC" of PublishDate, DateAdded, LastModified, Title, ExpireDate; default
    /// PublishDate DESC). An event article is listed once per date (LanraVexNews_Events row); with EventsFilterType
    /// AllFutureEvents only dates that have not ended (or ended within PastEventsLimitDays when PastEventsLimit is
    /// StringHelpers.OPTION_LIMIT_EVENTS_BY_DATE). Ranges are 1-based and inclusive (itemsFrom..itemsTo).
    /// </summary>
    public partial class NewsDataController
    {
        /// <summary>
        /// OrderBy accepts only these names, and they reach ORDER BY spelled exactly as here,
        /// whatever case the setting uses.
        /// </summary>
        private static readonly string[] OrderColumns = { "PublishDate", "DateAdded", "LastModified", "Title", "ExpireDate" };

        /// <summary>
        /// Used only to decide UserCanEdit on each article; it may be null.
        /// </summary>
        private readonly UserInfo user;

        /// <summary>
        /// The category-menu and tag lists use this portal because they take no portalId parameter.
        /// </summary>
        private readonly int settingsPortalId;

        /// <summary>Dates are stored in UTC, so the portal and its daylight-saving setting do not change the queries.</summary>
        public NewsDataController(PortalSettings portalSettings, UserInfo user, bool daylightSavingTime)
        {
            this.user = user;
            settingsPortalId = portalSettings.PortalId;
        }

        /// <summary>Plain articles and event dates together, in the OrderPosts order.</summary>
        public NewsArticles DisplayListAllContent(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId)
        {
            // With both flags set and no condition, the list holds every visible plain article
            // plus each qualifying event date.
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, true, true, null);
        }

        /// <summary>Plain articles (no event articles), in the OrderPosts order.</summary>
        public NewsArticles DisplayListOnlyArticles(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId)
        {
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, true, false, null);
        }

        /// <summary>Event dates, soonest first.</summary>
        public NewsArticles DisplayListOnlyEvents(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId)
        {
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, false, true, null);
        }

        /// <summary>One visible article; null when there is none. The caller loads an event's date (CheckEventArticle).</summary>
        public Article GetArticle(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int articleId, int? recurringId)
        {
            DateTime now = DateTime.UtcNow;
            // VisibleCondition needs @PortalID and @Now. The NULL RecurringID column stops
            // ToArticle from attaching an event date.
            DataTable table = DataConnection.ExecuteTable(
                "SELECT a.*, NULL AS [RecurringID] FROM [LanraVexNews_Articles] a WHERE a.[ArticleID] = @ArticleID AND " + VisibleCondition,
                "@ArticleID", articleId, "@PortalID", portalId, "@Now", now);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            Article article = ToArticle(table.Rows[0], permissions);
            LoadCategories(new List<Article> { article });
            return article;
        }

        /// <summary>The articles of a category and of its sub-categories.</summary>
        public NewsArticles DisplayListByCategoryMenu(SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, bool hideUnlocalizedItems, int categoryId, DisplayListType displayListType, EventsFilterType eventsFilterType, int? eventsLimitByDays)
        {
            // The recursive subquery starts at categoryId and adds every descendant, so for 5 with
            // child 8 and grandchild 12, articles linked to 5, 8 or 12 all match. Events are
            // always allowed here, and displayListType can still narrow them.
            return LoadFiltered(settingsPortalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, true, displayListType, eventsLimitByDays,
                "a.[ArticleID] IN (SELECT ac.[ArticleID] FROM [LanraVexNews_ArticleCategories] ac WHERE ac.[CategoryID] IN (WITH RECURSIVE [tree]([CategoryID]) AS (SELECT " + categoryId
                + " UNION ALL SELECT c.[CategoryID] FROM [LanraVexNews_Categories] c INNER JOIN [tree] t ON c.[ParentCategoryID] = t.[CategoryID]) SELECT [CategoryID] FROM [tree]))");
        }

        public NewsArticles DisplayListByCalendarDateRange(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, int filterModuleId, bool includeEvents, bool printMode, int viewMode, DateTime fromDateTime, DateTime toDateTime, DisplayListType displayListType, int? eventsLimitByDays)
        {
            // In print mode event dates are left out even when includeEvents is set. DateRange
            // decides which articles and dates fall in the range.
            return LoadFiltered(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, includeEvents && !printMode, displayListType, eventsLimitByDays, DateRange(fromDateTime, toDateTime));
        }

        public NewsArticles DisplayListByArchiveDateRange(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, int filterModuleId, bool includeEvents, bool printMode, int viewMode, DateTime fromDateTime, DateTime toDateTime, DisplayListType displayListType, int? eventsLimitByDays)
        {
            return LoadFiltered(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, includeEvents && !printMode, displayListType, eventsLimitByDays, DateRange(fromDateTime, toDateTime));
        }

        public NewsArticles DisplayListByTagId(SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, int filterModuleId, bool includeEvents, bool printMode, int tagAuthorCategoriesMode, int tagId, DisplayListType displayListType, EventsFilterType eventsFilterType, int? eventsLimitByDays)
        {
            // Matches articles linked to the tag. tagId is an int, so the literal in the SQL can
            // only be a number.
            return LoadFiltered(settingsPortalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, includeEvents && !printMode, displayListType, eventsLimitByDays,
                "a.[ArticleID] IN (SELECT [ArticleID] FROM [LanraVexNews_ArticleTags] WHERE [TagID] = " + tagId + ")");
        }

        public NewsArticles NewsArticlesByAuthor(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, int authorUserId)
        {
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId, true, true, "a.[UserID] = " + authorUserId);
        }

        public NewsArticles NewsArticlesByAuthorGroup(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int authorGroupId)
        {
            // Passing 0 for both social ids switches those filters off, so only the author group
            // decides.
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, 0, 0, true, true,
                "a.[UserID] IN (SELECT [UserID] FROM [LanraVexNews_AuthorGroupMembers] WHERE [AuthorGroupID] = " + authorGroupId + ")");
        }

        /// <summary>The articles and event dates of the module setting FilterByArticleIDs ("id,id,..."), in the OrderPosts order.</summary>
        public NewsArticles NewsArticlesForDisplayListFilterByArticleIDs(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo)
        {
            List<int> ids = new List<int>();
            // Pieces that are not integers are skipped, so "3, x,7" gives 3 and 7. The IN list
            // therefore holds only numbers.
            foreach (string id in (moduleSettings.FilterByArticleIDs ?? string.Empty).Split(','))
            {
                int articleId;
                if (int.TryParse(id.Trim(), out articleId))
                {
                    ids.Add(articleId);
                }
            }
            // When no id is usable, no query runs and the result is empty with a count of 0.
            if (ids.Count == 0)
            {
                return new NewsArticles();
            }
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, 0, 0, true, true, "a.[ArticleID] IN (" + string.Join(",", ids) + ")");
        }

        /// <summary>
        /// A filtered list: the display type (View=) picks articles and/or event dates (none in print mode), and
        /// eventsLimitByDays (EvLimitByDate=) keeps only the event dates that ended within so many days.
        /// </summary>
        private NewsArticles LoadFiltered(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, bool includeEvents, DisplayListType displayListType, int? eventsLimitByDays, string condition)
        {
            // A request for event information only, made while events are excluded, cannot return
            // rows, so it returns an empty result without querying.
            if (!includeEvents && displayListType == DisplayListType.EventInformation)
            {
                return new NewsArticles();
            }
            if (eventsLimitByDays.HasValue)
            {
                // Plain articles always pass. An event date stays only if it ended no more than
                // that many days ago, so 30 keeps dates that ended within the last 30 days.
                condition += " AND (a.[EventArticle] = 0 OR e.[EndDate] >= '" + DataConnection.ToDbDate(DateTime.UtcNow.AddDays(-eventsLimitByDays.Value)) + "')";
            }
            // EventInformation turns off plain articles. ArticlesOnly, or a false includeEvents,
            // turns off event dates.
            return LoadList(portalId, moduleSettings, permissions, itemsFrom, itemsTo, socialUserId, socialGroupId,
                displayListType != DisplayListType.EventInformation, includeEvents && displayListType != DisplayListType.ArticlesOnly, condition);
        }

        /// <summary>Articles published in the range and event dates that overlap it (UTC).</summary>
        private static string DateRange(DateTime fromDateTime, DateTime toDateTime)
        {
            // Both ends are inclusive. A plain article counts by its PublishDate, and an event
            // date counts when it overlaps the range. For a range of days 10 to 20, a date running
            // from day 8 to day 11 is included.
            string from = "'" + DataConnection.ToDbDate(fromDateTime) + "'";
            string to = "'" + DataConnection.ToDbDate(toDateTime) + "'";
            return "((a.[EventArticle] = 0 AND a.[PublishDate] BETWEEN " + from + " AND " + to + ") OR (e.[StartDate] <= " + to + " AND e.[EndDate] >= " + from + "))";
        }

        /// <summary>
        /// A NULL PublishDate fails the comparison, so every row that passes has one. ToArticle
        /// relies on this.
        /// </summary>
        internal const string VisibleCondition =
            "a.[PortalID] = @PortalID AND a.[Active] = 1 AND a.[Approved] = 1 AND a.[PublishDate] <= @Now AND (a.[ExpireDate] IS NULL OR a.[ExpireDate] > @Now)";

        private NewsArticles LoadList(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int itemsFrom, int itemsTo, int socialUserId, int socialGroupId, bool articles, bool events, string condition)
        {
            DateTime now = DateTime.UtcNow;
            // Parameters are a flat list of names and values. The count query and the page query
            // share this first part, and only the page adds @Take and @Skip.
            List<object> parameters = new List<object> { "@PortalID", portalId, "@Now", now };

            StringBuilder where = new StringBuilder(VisibleCondition);
            // condition is raw SQL from the list methods and from SearchNewsContent, appended as
            // it is. The social ids are bound as parameters.
            if (condition != null)
            {
                where.Append(" AND " + condition);
            }
            if (socialUserId > 0)
            {
                where.Append(" AND a.[UserID] = @SocialUserID");
                parameters.Add("@SocialUserID");
                parameters.Add(socialUserId);
            }
            if (socialGroupId > 0)
            {
                where.Append(" AND a.[DNNGroupID] = @SocialGroupID");
                parameters.Add("@SocialGroupID");
                parameters.Add(socialGroupId);
            }

            // With AllEvents every date qualifies. With AllFutureEvents a date qualifies while it
            // has not ended, or, with the days option, if it ended within PastEventsLimitDays; a
            // value of 7 keeps dates that ended up to a week ago.
            string eventDates = "1 = 1";
            if (moduleSettings.EventsFilterType == EventsFilterType.AllFutureEvents)
            {
                DateTime endedAfter = now;
                if (moduleSettings.PastEventsLimit == StringHelpers.StringHelpers.OPTION_LIMIT_EVENTS_BY_DATE)
                {
                    endedAfter = now.AddDays(-moduleSettings.PastEventsLimitDays);
                }
                eventDates = "e.[EndDate] >= @EndedAfter";
                parameters.Add("@EndedAfter");
                parameters.Add(endedAfter);
            }

            string from;
            string order;
            if (articles && events)
            {
                // The join attaches dates only to event articles. A plain article yields one row
                // with NULL e columns, and an event article yields one row per qualifying date, or
                // none if no date qualifies. Dates of the same article sort by start after the
                // OrderPosts order.
                from = "FROM [LanraVexNews_Articles] a LEFT JOIN [LanraVexNews_Events] e ON e.[ArticleID] = a.[ArticleID] AND a.[EventArticle] = 1 "
                    + "WHERE " + where + " AND (a.[EventArticle] = 0 OR (e.[RecurringID] IS NOT NULL AND " + eventDates + "))";
                order = OrderBy(moduleSettings.OrderPosts) + ", e.[StartDate]";
            }
            else if (articles)
            {
                // Joining e on a false condition keeps the alias, so e columns in the SELECT and
                // in caller conditions resolve to NULL instead of failing.
                from = "FROM [LanraVexNews_Articles] a LEFT JOIN [LanraVexNews_Events] e ON 1 = 0 WHERE " + where + " AND a.[EventArticle] = 0";
                order = OrderBy(moduleSettings.OrderPosts);
            }
            else
            {
                // The inner join yields one row per event date, and OrderPosts is not used for
                // this order.
                from = "FROM [LanraVexNews_Articles] a INNER JOIN [LanraVexNews_Events] e ON e.[ArticleID] = a.[ArticleID] "
                    + "WHERE " + where + " AND a.[EventArticle] = 1 AND " + eventDates;
                order = "e.[StartDate] ASC, a.[ArticleID] DESC";
            }

            NewsArticles result = new NewsArticles();
            // The count covers the whole filtered list, not just the page, and it is filled even
            // when the page is empty.
            result.AllItemsCountForPageing = Convert.ToInt32(DataConnection.ExecuteScalar("SELECT COUNT(*) " + from, parameters.ToArray()));

            // Positions are 1-based and inclusive, so 11 and 20 give skip 10 and take 10, which
            // are items 11 to 20. An itemsFrom below 1 counts as 1, and an itemsTo before
            // itemsFrom gives no page.
            int skip = Math.Max(itemsFrom - 1, 0);
            int take = itemsTo - skip;
            if (take > 0)
            {
                parameters.Add("@Take");
                parameters.Add(take);
                parameters.Add("@Skip");
                parameters.Add(skip);
                // The trailing a.[ArticleID] DESC gives rows with equal sort keys a fixed order,
                // so pages do not overlap or skip rows.
                DataTable table = DataConnection.ExecuteTable("SELECT a.*, e.[RecurringID] AS [RecurringID] " + from + " ORDER BY " + order + ", a.[ArticleID] DESC LIMIT @Take OFFSET @Skip", parameters.ToArray());
                foreach (DataRow row in table.Rows)
                {
                    result.listArticle.Add(ToArticle(row, permissions));
                }
                LoadCategories(result.listArticle);
            }
            return result;
        }

        private static string OrderBy(string orderPosts)
        {
            // Expects "Column [ASC|DESC]". A missing or unknown column gives PublishDate DESC, and
            // any direction other than ASC gives DESC, so "title" alone sorts descending. "title
            // asc" becomes a.[Title] COLLATE NOCASE ASC.
            string[] parts = (orderPosts ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string column = parts.Length > 0 ? OrderColumns.FirstOrDefault(c => c.Equals(parts[0], StringComparison.OrdinalIgnoreCase)) : null;
            if (column == null)
            {
                return "a.[PublishDate] DESC";
            }
            bool ascending = parts.Length > 1 && parts[1].Equals("ASC", StringComparison.OrdinalIgnoreCase);
            return "a.[" + column + "]" + (column == "Title" ? " COLLATE NOCASE" : string.Empty) + (ascending ? " ASC" : " DESC");
        }

        private Article ToArticle(DataRow row, PermissionsController.Permissions permissions)
        {
            Article article = new Article();
            article.ArticleID = Convert.ToInt32(row["ArticleID"]);
            article.PortalID = Convert.ToInt32(row["PortalID"]);
            article.UserID = row["UserID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["UserID"]);
            article.AuthorAliasName = AsString(row["AuthorAliasName"]);
            article.Title = AsString(row["Title"]);
            article.SubTitle = AsString(row["SubTitle"]);
            article.Summary = AsString(row["Summary"]);
            article.ArticleText = AsString(row["Article"]);
            article.ArticleImage = AsString(row["ArticleImage"]);
            article.TitleLink = AsString(row["TitleLink"]);
            article.DetailType = AsString(row["DetailType"]);
            article.DetailTypeData = AsString(row["DetailTypeData"]);
            article.DetailMediaType = AsString(row["DetailMediaType"]);
            article.DetailsTemplate = AsString(row["DetailsTemplate"]);
            article.DetailsTheme = AsString(row["DetailsTheme"]);
            article.DisplayStyle = AsString(row["DisplayStyle"]);
            article.CommentsTheme = AsString(row["CommentsTheme"]);
            article.Active = AsBool(row["Active"]);
            article.Approved = AsBool(row["Approved"]);
            article.AllowComments = AsBool(row["AllowComments"]);
            article.HasPermissions = AsBool(row["HasPermissions"]);
            article.EventArticle = AsBool(row["EventArticle"]);
            article.ArticleGalleryID = row["ArticleGalleryID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["ArticleGalleryID"]);
            // VisibleCondition rules out a NULL PublishDate, so .Value holds here; ExpireDate
            // stays nullable.
            article.PublishDate = DataConnection.ToDate(row["PublishDate"]).Value;
            article.ExpireDate = DataConnection.ToDate(row["ExpireDate"]);
            // Only a signed-in user (id above 0) who wrote the article or holds AddArticleToAll
            // can edit. A null user or an anonymous user never can.
            article.UserCanEdit = user != null && user.UserID > 0 && (article.UserID == user.UserID || permissions.AddArticleToAll);
            // Only rows joined to an event date carry a RecurringID, and that id is passed to the
            // article.
            if (row["RecurringID"] != DBNull.Value)
            {
                article.CheckEventArticle(Convert.ToInt32(row["RecurringID"]), null);
            }
            return article;
        }

        private static void LoadCategories(List<Article> articles)
        {
            if (articles.Count == 0)
            {
                return;
            }
            // The ids are made distinct because an event article can appear once per date.
            // Categories come back in Position order and then by name.
            DataTable table = DataConnection.ExecuteTable(
                "SELECT ac.[ArticleID], c.[CategoryID], c.[CategoryName], c.[CategoryImage], c.[PortalID] FROM [LanraVexNews_ArticleCategories] ac "
                + "INNER JOIN [LanraVexNews_Categories] c ON c.[CategoryID] = ac.[CategoryID] WHERE ac.[ArticleID] IN ("
                + string.Join(",", articles.Select(a => a.ArticleID.ToString()).Distinct()) + ") ORDER BY c.[Position], c.[CategoryName]");
            foreach (DataRow row in table.Rows)
            {
                int articleId = Convert.ToInt32(row["ArticleID"]);
                // Every copy of the article in the list receives the category, so each date row of
                // an event article carries the same categories.
                foreach (Article article in articles.Where(a => a.ArticleID == articleId))
                {
                    article.Categories.Add(new Article.Category
                    {
                        Id = Convert.ToInt32(row["CategoryID"]),
                        Name = AsString(row["CategoryName"]),
                        Image = AsString(row["CategoryImage"]),
                        PortalID = Convert.ToInt32(row["PortalID"])
                    });
                }
            }
        }

        private static string AsString(object value)
        {
            // A NULL value becomes null rather than an empty string.
            return value == DBNull.Value ? null : Convert.ToString(value);
        }

        private static bool AsBool(object value)
        {
            // SQLite stores flags as integers, so any nonzero value is true and NULL is false.
            return value != DBNull.Value && Convert.ToInt64(value) != 0;
        }
    }
}

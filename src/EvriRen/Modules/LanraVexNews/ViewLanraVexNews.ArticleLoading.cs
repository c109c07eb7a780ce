/*
 * Loads the list of news content shown by this module, from the DotNetNuke data cache when allowed
 * or otherwise from NewsDataController, choosing articles only, events only or all content from
 * the module settings. When a public open-article link in the query string targets this module,
 * the linked item is moved or inserted to the top of the first page. On later pages the fetch
 * window is widened by one row on each side and then trimmed back, so the linked item is not shown
 * twice. The single current article, read through GetCurrentArticle and SetCurrentArticle, is
 * shared state: EnsureArticleLoaded fills it, LoadArticleList borrows and clears it, and EditLink
 * builds its edit anchor from it according to workflow state and user role.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Workflows;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {

        /// <summary>
        /// Cache entry for the current list key; after a cache hit it supplies the page size and
        /// total count, and on a miss it is a new entry whose counts are filled once the list has
        /// been fetched.
        /// </summary>
        private ListContentCacheData articleListCache;


        /// <summary>
        /// For social instances, a non-zero value is passed as the last argument of the list fetch
        /// and takes precedence over secondaryFilterId.
        /// </summary>
        private int currentPageIndex;

        /// <summary>
        /// Social-instance filter, used only when currentPageIndex is zero.
        /// </summary>
        private int secondaryFilterId;


        #region Article List Fields

        /// <summary>
        /// Set only when the recurring-event query value parses to a number above zero; it narrows
        /// matching of the linked item to one occurrence.
        /// </summary>
        private int? openArticleRecurringID;

        /// <summary>
        /// Must parse as an integer into publicOpenArticleID before open-article list mode is
        /// switched on.
        /// </summary>
        private string articlesIdQueryValue;

        /// <summary>
        /// Result of the last list fetch, holding both the rows and the total count used for
        /// paging.
        /// </summary>
        private NewsDataController.NewsArticles newsArticles;


        #endregion

        /// <summary>
        /// The two row arguments bound the fetch window, and right minus left plus one is the
        /// number of rows on the page. For example, 11 and 20 give ten rows, and on page 2 with a
        /// linked article they become 10 and 21.
        /// </summary>
        private void LoadArticleList(int pageIndex, int rowsForLeftOrFirstFetch, int rowsForRightOrSecondFetch)
        {
            try
            {
                bool openArticleLinkInListMode = false;
                // List mode needs three things at once: the module setting, a non-empty article
                // id, and a PublicOpenArticleModuleId equal to this module.
                if (GetModuleSettings().OpenArticleLinkInListMode && !string.IsNullOrEmpty(articlesIdQueryValue))
                {
                    if (Request.QueryString["PublicOpenArticleModuleId"] != null && Request.QueryString["PublicOpenArticleModuleId"] == ModuleId.ToString() && StringHelpers.ConvertToIntSql(articlesIdQueryValue, out publicOpenArticleID))
                    {
                        openArticleLinkInListMode = true;
                        if (Request.QueryString["PublicOpenArticleRecurringEventID"] != null)
                        {
                            int eventRecurringIDTemp;
                            if (Int32.TryParse(Request.QueryString["PublicOpenArticleRecurringEventID"], out eventRecurringIDTemp) && eventRecurringIDTemp > 0)
                            {
                                this.openArticleRecurringID = eventRecurringIDTemp;
                            }
                        }
                        // Past the first page the window grows by one row at each end, because the
                        // linked item sits at the top of page 1 and every later page is shifted by
                        // it; the extra rows are trimmed again further down.
                        if (pageIndex > 1)
                        {
                            rowsForLeftOrFirstFetch = rowsForLeftOrFirstFetch - 1;
                            rowsForRightOrSecondFetch = rowsForRightOrSecondFetch + 1;
                        }
                    }
                }

                // Caching is skipped completely for "background" post ordering and for social
                // instances.
                if (!GetModuleSettings().OrderPosts.Contains("background") && !GetModuleSettings().IsSocialInstance)
                {
                    // Because && binds tighter than ||, an anonymous user (UserId -1) may use the
                    // cache even when permissions are queried per module or per article.
                    if (!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles || UserId == -1)
                    {
                        // Only page indexes below 11 are cached.
                        if (pageIndex < 11)
                        {
                            // The key separates portal, module, page, WebP support, page locale,
                            // mobile devices (an extra "_") and, in open-article mode, the linked
                            // article and recurring id, so these variants never share an entry.
                            SetListCacheKey("ModuleNews|" + PortalId + "_" + ModuleId + "|" + pageIndex + "|" + GetAcceptsWebP() + "_" + DotNetNuke.Services.Localization.Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_" : "") + (openArticleLinkInListMode ? "_" + publicOpenArticleID + "_" + openArticleRecurringID : "") + ListCacheKeyScope);

                            this.articleListCache = DotNetNuke.Common.Utilities.DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;
                            if (this.articleListCache != null)
                            {
                                // On a hit, only the page size and the total count are restored
                                // here from the cache entry.
                                SetListFromCache(true);
                                SetPageSize(this.articleListCache.NumberOfListArticles);

                                if (newsArticles == null)
                                {
                                    newsArticles = new NewsDataController.NewsArticles();
                                }

                                newsArticles.AllItemsCountForPageing = this.articleListCache.AllContentCount;
                            }
                            else
                            {
                                // On a miss, an empty entry is prepared and the store flag is set
                                // so that its counts are filled after the fetch.
                                articleListCache = new ListContentCacheData();
                                SetStoreListInCache(true);
                            }
                        }
                    }
                }

                if (!GetListFromCache())
                {
                    // Everything below runs only when no cache hit occurred, so a cached page
                    // never refetches data.
                    SetListFilter(GetEventFilter());
                    // ShowArticles without ShowOnlyEvents fetches articles only; the reverse
                    // fetches events only; when both flags are equal, all content is fetched.
                    if (GetModuleSettings().ShowArticles && !GetModuleSettings().ShowOnlyEvents)
                    {
                        if (GetModuleSettings().IsSocialInstance)
                        {
                            // When both currentPageIndex and secondaryFilterId are zero on a
                            // social instance, no fetch is made and newsArticles keeps its earlier
                            // value; the same holds in the two branches below.
                            if (currentPageIndex != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyArticles(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, currentPageIndex);
                            }
                            else if (secondaryFilterId != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyArticles(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, secondaryFilterId, 0);
                            }
                        }
                        else
                        {
                            newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyArticles(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, 0);
                        }
                    }
                    else if (!GetModuleSettings().ShowArticles && GetModuleSettings().ShowOnlyEvents)
                    {
                        if (GetModuleSettings().IsSocialInstance)
                        {
                            if (currentPageIndex != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyEvents(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, currentPageIndex);
                            }
                            else if (secondaryFilterId != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyEvents(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, secondaryFilterId, 0);
                            }
                        }
                        else
                        {
                            newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListOnlyEvents(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, 0);
                        }
                    }
                    else
                    {
                        if (GetModuleSettings().IsSocialInstance)
                        {
                            if (currentPageIndex != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListAllContent(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, currentPageIndex);
                            }
                            else if (secondaryFilterId != 0)
                            {
                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListAllContent(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, secondaryFilterId, 0);
                            }
                        }
                        else
                        {
                            newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).DisplayListAllContent(PortalId, GetModuleSettings(), GetPermissions(), rowsForLeftOrFirstFetch, rowsForRightOrSecondFetch, 0, 0);
                        }
                    }
                    // The top-of-list placement of the linked item applies only to page 0 or 1.
                    if (openArticleLinkInListMode)
                    {
                        if (pageIndex == 0 || pageIndex == 1)
                        {
                            // A match on both article id and recurring id is tried first, so that
                            // the linked occurrence of a recurring event moves rather than another
                            // occurrence of the same article.
                            if (this.openArticleRecurringID.HasValue && newsArticles.listArticle.Any(c => c.ArticleID == publicOpenArticleID && c.EventInfo != null && c.EventInfo.RecurringID == this.openArticleRecurringID.Value))
                            {
                                int contentIndex = newsArticles.listArticle.FindIndex(c => c.ArticleID == publicOpenArticleID && c.EventInfo != null && c.EventInfo.RecurringID == this.openArticleRecurringID.Value);

                                Article singleContent = newsArticles.listArticle[contentIndex];
                                newsArticles.listArticle.RemoveAt(contentIndex);

                                newsArticles.listArticle.Insert(0, singleContent);
                            }
                            else if (newsArticles.listArticle.Any(c => c.ArticleID == publicOpenArticleID))
                            {
                                int contentIndex = newsArticles.listArticle.FindIndex(c => c.ArticleID == publicOpenArticleID);

                                Article singleContent = newsArticles.listArticle[contentIndex];
                                newsArticles.listArticle.RemoveAt(contentIndex);

                                newsArticles.listArticle.Insert(0, singleContent);
                            }
                            else if (EnsureArticleLoaded(publicOpenArticleID, openArticleRecurringID) && GetCurrentArticle() != null)
                            {
                                newsArticles.listArticle.Insert(0, GetCurrentArticle());
                                if (newsArticles.listArticle.Count > rowsForRightOrSecondFetch - rowsForLeftOrFirstFetch + 1)
                                    newsArticles.listArticle.RemoveAt(newsArticles.listArticle.Count -1);
                                // The current-article slot is cleared after use, so a later
                                // EnsureArticleLoaded call fetches again instead of returning
                                // early.
                                SetCurrentArticle(null);
                            }
                        }
                    }
                    
                    // Undoes the widening done above: a full widened page either holds the linked
                    // item, which is removed along with the extra last row, or it does not, and
                    // then both extra edge rows are dropped. For example, with 10 and 21 up to 12
                    // rows come back, and 10 remain.
                    if (openArticleLinkInListMode && pageIndex > 1 && newsArticles.listArticle.Count >= (rowsForRightOrSecondFetch - rowsForLeftOrFirstFetch))
                    {
                        if (this.openArticleRecurringID.HasValue && newsArticles.listArticle.Any(c => c.ArticleID == publicOpenArticleID && c.EventInfo != null && c.EventInfo.RecurringID == this.openArticleRecurringID.Value))
                        {
                            newsArticles.listArticle.Remove(newsArticles.listArticle.FirstOrDefault(c => c.ArticleID == publicOpenArticleID && c.EventInfo != null && c.EventInfo.RecurringID == this.openArticleRecurringID.Value));
                            newsArticles.listArticle.RemoveAt(newsArticles.listArticle.Count - 1);
                        }
                        else if (newsArticles.listArticle.Any(c => c.ArticleID == publicOpenArticleID))
                        {
                            newsArticles.listArticle.Remove(newsArticles.listArticle.FirstOrDefault(c => c.ArticleID == publicOpenArticleID));
                            newsArticles.listArticle.RemoveAt(newsArticles.listArticle.Count - 1);
                        }
                        else
                        {
                            newsArticles.listArticle.RemoveAt(0);
                            newsArticles.listArticle.RemoveAt(newsArticles.listArticle.Count - 1);
                        }

                    }
                    // Only the row count and the total count are written into the cache entry
                    // here.
                    if (GetStoreListInCache())
                    {
                        this.articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                        this.articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under a fixed id together with the user, module and portal,
                // and are then swallowed, so the page still renders with whatever list state was
                // reached.
                EvriRen.Modules.LanraVexNews.Library.Data.DataAccess.LogMessage("Inner Exception:" + ex.Message + ", Stack trace: " + ex.InnerException + ", Method: LoadContent", "39922D75-3A1C-4C1F-A871-A5E97484FC3E", UserId, ModuleId, PortalSettings);
            }
        }

        /// <summary>
        /// Returns true at once if any current article is already set, without checking that it
        /// matches articleId. Otherwise it fetches the article, registers sharing info once for its
        /// portal, and applies the recurring id and locale through CheckEventArticle.
        /// </summary>
        private bool EnsureArticleLoaded(int articleId, int? recurringId)
        {
            if (GetCurrentArticle() != null)
            {
                return true;
            }

            SetCurrentArticle(new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).GetArticle(PortalId, GetModuleSettings(), GetPermissions(), articleId, recurringId));

            // A failed lookup leaves the current article null and reports false, which the list
            // code uses to skip insertion.
            if (GetCurrentArticle() == null)
            {
                return false;
            }

            // sharingInfoByArticle is keyed by portal id, so articles that share a portal reuse
            // one entry.
            if (!sharingInfoByArticle.ContainsKey(GetCurrentArticle().PortalID))
            {
                sharingInfoByArticle.Add(GetCurrentArticle().PortalID, new SharingInfo(GetCurrentArticle().PortalID, Request.ApplicationPath));
            }

            GetCurrentArticle().CheckEventArticle(recurringId, GetCurrentLocale());

            return true;
        }

        /// <summary>
        /// Whitespace-only strings count as blank as well as null and empty ones.
        /// </summary>
        private bool IsBlank(string value)
        {
            return (string.IsNullOrEmpty(value) || value.Trim().Length < 1);
        }

        /// <summary>
        /// Keeps each non-blank line and ends every kept line with Environment.NewLine. Empty input
        /// gives an empty string, and null input makes StringReader throw.
        /// </summary>
        private string RemoveBlankLines(string value)
        {
            StringBuilder sb = new StringBuilder();
            using (StringReader reader = new StringReader(value))
            {
                while (reader.Peek() != -1)
                {
                    string headerlinetemp = reader.ReadLine();
                    if (!this.IsBlank(headerlinetemp))
                    {
                        sb.AppendLine(headerlinetemp);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the edit anchor HTML for the current article, or an empty string when there is
        /// no current article, when the article belongs to another portal, or when the user lacks
        /// rights.
        /// </summary>
        protected string EditLink(string cssClass)
        {
            if (GetCurrentArticle() != null)
            {
                bool userCanEdit = GetCurrentArticle().UserCanEdit;

                bool isInWorkflowFlow = false;

                if (GetCurrentArticle().WorkflowArticleStateList != null && GetCurrentArticle().WorkflowArticleStateList.Count > 0)
                {
                    // The first workflow entry is the default state to check.
                    WorkflowStateViewMeta workflowArticleStateCurrent = GetCurrentArticle().WorkflowArticleStateList[0];

                    List<WorkflowStateViewMeta> workflowArticleStateList = GetCurrentArticle().WorkflowArticleStateList.Where(c => c.Status == ArticleWorkflowStateStatus.Planned).ToList();

                    // With more than one entry and at least one Planned, the last Planned entry
                    // becomes the state to check.
                    if (GetCurrentArticle().WorkflowArticleStateList.Count > 1 && workflowArticleStateList != null && workflowArticleStateList.Count > 0)
                    {
                        if (workflowArticleStateList != null && workflowArticleStateList.Count > 0)
                        {
                            workflowArticleStateCurrent = workflowArticleStateList.Last();
                        }

                        // While in progress or under verification, edit rights are denied first.
                        // Ordinary users who hold ApproveArticles get them back if the state
                        // allows all users to edit or allows this user to approve; ordinary users
                        // without ApproveArticles stay denied.
                        if (workflowArticleStateCurrent.WorkflowStateType == WorkflowStateType.InProgress || workflowArticleStateCurrent.WorkflowStateType == WorkflowStateType.Verification)
                        {
                            userCanEdit = false;

                            isInWorkflowFlow = true;

                            if (!this.UserInfo.IsSuperUser && !(this.UserInfo.IsInRole(PortalSettings.AdministratorRoleName)) && GetPermissions().ApproveArticles)
                            {
                                if (workflowArticleStateCurrent.AllUserEdit || workflowArticleStateCurrent.CanuserApprove)
                                {
                                    userCanEdit = true;
                                }
                            }
                            if (!this.UserInfo.IsSuperUser && !(this.UserInfo.IsInRole(PortalSettings.AdministratorRoleName)) && !GetPermissions().ApproveArticles)
                            {
                                userCanEdit = false;
                            }
                        }
                    }
                }

                if (GetCurrentArticle().PortalID == PortalId)
                {
                    // Super users and portal administrators always get the link, even when the
                    // workflow check above set userCanEdit to false.
                    if (userCanEdit || this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                    {
                        String message = "";
                        // An inactive or unapproved article gets the not-approved note; only an
                        // active and approved article can get the note that its first workflow
                        // entry is not yet Done.
                        if (!GetCurrentArticle().Active || !GetCurrentArticle().Approved)
                        {
                            message = "<span class=\"editLinkMessage\"> (" + DotNetNuke.Services.Localization.Localization.GetString("Notapproved.Text", this.ControlResxFile) + ")</span>";
                        }
                        else if (GetCurrentArticle().Active && GetCurrentArticle().Approved && GetCurrentArticle().WorkflowArticleStateList != null && GetCurrentArticle().WorkflowArticleStateList.Count > 0 && GetCurrentArticle().WorkflowArticleStateList[0].Status != ArticleWorkflowStateStatus.Done)
                        {
                            message = "<span class=\"editLinkMessage\"> (" + DotNetNuke.Services.Localization.Localization.GetString("Notfinishedworkflow.Text", this.ControlResxFile) + ")</span>";
                        }

                        // During a workflow step, the fixed class basicEditLink replaces the
                        // caller's cssClass; the URL, the text and the note are otherwise the same
                        // in both branches.
                        if (isInWorkflowFlow)
                        {
                            // The recurring id is passed only for event articles, and the social
                            // query string is added only for social instances.
                            return "<a class=\"" + "basicEditLink" + "\" href=\"" + LinkManager.UrlResolve.GetArticleEditUrl(TabId, ModuleId, GetPortalSettings().UseAdminNoSkinUrl, GetCurrentArticle().ArticleID, GetCurrentArticle().EventInfo != null ? (int?)GetCurrentArticle().EventInfo.RecurringID : null, GetModuleSettings().IsSocialInstance ? new List<string>() { GetSocialQueryString() } : null) + "\">" + DotNetNuke.Services.Localization.Localization.GetString("EditLink.Text", this.ControlResxFile) + "</a>" + message;
                        }
                        else
                        {
                            return "<a class=\"" + cssClass + "\" href=\"" + LinkManager.UrlResolve.GetArticleEditUrl(TabId, ModuleId, GetPortalSettings().UseAdminNoSkinUrl, GetCurrentArticle().ArticleID, GetCurrentArticle().EventInfo != null ? (int?)GetCurrentArticle().EventInfo.RecurringID : null, GetModuleSettings().IsSocialInstance ? new List<string>() { GetSocialQueryString() } : null) + "\">" + DotNetNuke.Services.Localization.Localization.GetString("EditLink.Text", this.ControlResxFile) + "</a>" + message;
                        }
                    }
                }
            }
            return string.Empty;
        }



    }

}

/*
 * Prepares a news module view before it renders. It loads portal settings, module settings and
 * permissions, then reads the query string to decide whether one article opens directly or a list
 * is shown, and which list. Page_Init walks one decision chain: a direct article link, the
 * filter-by-article-ID setting, the category archive, then the Event-driven filters (day, month,
 * year, category menu, tag, author, author group, text search, custom-field search), and finally
 * the module's default list. Every branch writes the same shared fields (newsArticles,
 * isArticleMode, isArticleLoaded, publicOpenArticleID, publicRecurringID, the page size and the
 * list-cache flags), and a closing block loads the chosen article and prepares event registration
 * fields from them. Most list branches first look in the data cache under a key built from every
 * input that shapes the list. EscapeLikeValue makes free-text terms usable inside the LIKE clauses
 * of the custom-field search SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.ListHelpers;
using EvriRen.Modules.LanraVexNews.Library.Data;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : Library.Core.NewsBase
    {        
        /// <summary>
        /// Runs once per request before the module's controls render, and everything later in the
        /// page lifecycle reads the fields it sets. The whole body sits in one try block. An
        /// exception that is not caught by one of the inner handlers ends the setup at that point
        /// and is logged, and any flags and settings already assigned stay as they were. Inner
        /// handlers log under their own source names and let setup continue, so a failing list
        /// query can leave newsArticles null or holding an earlier result.
        /// </summary>
        protected void Page_Init()
        {
            try
            {
                // The hosting DNN page, whose Title several branches below rewrite. The "as" cast
                // yields null when the page is not a CDefault, and title code that reads
                // DefaultPage.Title would then throw into the outer handler.
                DefaultPage = Page as DotNetNuke.Framework.CDefault;

                // Read once at the start because two later checks depend on whether ArticlesID is
                // present: the direct-link check needs it, and the filter-by-article-ID setting
                // applies only when it is absent.
                string filterByArticlesID = Request.QueryString["ArticlesID"];

                // The three setters that follow must run in this order. Module settings are read
                // with the portal settings that were just stored. Permissions need the portal
                // context, the current user and the module settings. Every later
                // GetModuleSettings, GetPortalSettings and GetPermissions call depends on these
                // values.
                var objController = new SettingsController();
                SetPortalSettings(objController.GetPortalSettings(PortalId));
                SetModuleSettings(objController.GetModuleSettings(GetPortalSettings(), ModuleId));
                SetPermissions(new PermissionsController().GetPermissions(PortalSettings, UserInfo, GetModuleSettings()));
                // Any ArticleDisplayControl value other than the string "0" switches this view to
                // the archive control and turns on the breadcrumbs. The breadcrumb category logic
                // and the main category archive path further down run only when the control type
                // is ArchiveControl.
                if (GetModuleSettings().ArticleDisplayControl != "0")
                {
                    SetControlType(NewsControlType.ArchiveControl);
                    BreadCrumbs.Visible = true;
                }

                // Get Social QueryString
                if (GetModuleSettings().IsSocialInstance)
                {
                    // Besides returning the social query string, GetSocialQueryString fills
                    // secondaryFilterId and currentPageIndex through out parameters. These two
                    // values later choose which social overload of each list query runs. In the
                    // two search branches they are passed on as DNNUserID and DNNGroupID when
                    // positive.
                    SetSocialQueryString(CommonView.GetSocialQueryString(Request, out secondaryFilterId, out currentPageIndex));
                    // A social instance without a social query string has nothing to filter by.
                    // isReady is cleared, and the whole setup block below is skipped for this
                    // request.
                    if (string.IsNullOrEmpty(GetSocialQueryString()))
                    {
                        isReady = false;
                    }
                }

                // The rest of setup runs only for a visible and ready module. When this test
                // fails, Page_Init ends with just the settings, the permissions and the control
                // type assigned.
                if (GetIsVisible() && isReady)
                {
                    ShowCommentsRatingascx = GetModuleSettings().ShowCommentsRating;
                    // The friendly-URL flag is copied from the base class field into this view's
                    // own setter, so later URL building in the view reads it through the getter.
                    SetUseFriendlyUrls(base._UseFriendlyUrls);

                    // When shrinking is enabled, the module's CSS class name for thumbnails
                    // becomes the thumbnail image suffix, and the main image suffix below is set
                    // the same way. With a setting off, that suffix keeps its current value.
                    if (GetModuleSettings().ShrinkThumb)
                    {
                        SetThumbImageSuffix(CSS_Class_Thumb);
                    }

                    if (GetModuleSettings().ShrinkMain)
                    {
                        SetMainImageSuffix(CSS_Class_Main);
                    }

                    // The replacement characters are looked up by PortalId alone, so every module
                    // on the same portal gets the same set from the cache manager.
                    characterReplacements = edsCacheManager.GetSEOReplaceCharacters(PortalId);
                    DisableApplicationCookies = GetPortalSettings().DisableApplicationCookies;

                    // WebP is turned on only when the module enables it and the browser lists
                    // exactly "image/webp" among its accepted types. AcceptTypes is tested for
                    // null first, so Contains is never called on a missing Accept header. The
                    // resulting flag is part of every list cache key below, so WebP and non-WebP
                    // visitors never share a cached list.
                    if (Request.AcceptTypes != null && GetModuleSettings().EnableWebpImages && Request.AcceptTypes.Contains("image/webp"))
                    {
                        SetAcceptsWebP(true);
                    }

                    //Language
                    if (PortalSettings.DefaultLanguage != Thread.CurrentThread.CurrentCulture.Name)
                        if (new LocaleController().GetLocales(PortalId).Any())
                            SetCurrentLocale(Thread.CurrentThread.CurrentCulture.Name);

                    // Use Custom Resx Folder (if setting enabled)
                    ControlResxFile = LocalizationHelper.GetResxFile(LocalResourceFile + ControlResxFile, GetModuleSettings().CustomResxFolder);
                    // Each resource file name is prefixed with LocalResourceFile and passed
                    // through GetResxFile together with the module's CustomResxFolder setting,
                    // which can point it to another folder. All later Localization.GetString
                    // calls, including the sharing texts just below and the page-number and
                    // found-articles texts, use these resolved paths. These assignments must
                    // therefore stay ahead of any text lookup.
                    MainControlResxFile = LocalizationHelper.GetResxFile(LocalResourceFile + MainControlResxFile, GetModuleSettings().CustomResxFolder);
                    SharedResxFile = LocalizationHelper.GetResxFile(LocalResourceFile + SharedResxFile, GetModuleSettings().CustomResxFolder);
                    EventRegistrationResxFile = LocalizationHelper.GetResxFile(LocalResourceFile + EventRegistrationResxFile, GetModuleSettings().CustomResxFolder);
                    CommentsResxFile = LocalizationHelper.GetResxFile(LocalResourceFile + CommentsResxFile, GetModuleSettings().CustomResxFolder);

                    //SHARING CODE
                    SetTitleShareBy(Localization.GetString("TitleShareBy" + ".Text", ControlResxFile));
                    SetTitleSubscribeHow(Localization.GetString("TitleSubscribeHow" + ".Text", ControlResxFile));
                    LeaveAComment = Localization.GetString("LeaveAComment" + ".Text", ControlResxFile);

                    // Comment-count scripts are written only when the user may comment and the
                    // module allows comments. A CommentsSource other than "Disqus" or "Facebook"
                    // leaves both script literals unchanged.
                    if (GetPermissions().AllowToComment && GetModuleSettings().AllowComments)
                    {
                        if (GetModuleSettings().CommentsSource == "Disqus")
                        {
                            countdisqusJS.Text = BuildDisqusCountScript(GetModuleSettings().DisqusID);
                        }
                        else if (GetModuleSettings().CommentsSource == "Facebook")
                        {
                            // FacebookID takes precedence, and FacebookUserID is used only when
                            // FacebookID is empty or "0". Both values are trimmed before testing,
                            // so a stored " 0 " also counts as unset. When neither value is
                            // usable, no Facebook count script is written.
                            if (GetModuleSettings().FacebookID.Trim() != "0" && !string.IsNullOrEmpty(GetModuleSettings().FacebookID.Trim()))
                            {
                                countfacebookJS.Text = BuildFacebookCountScript(GetModuleSettings().FacebookID);
                            }
                            else if (GetModuleSettings().FacebookUserID.Trim() != "0" && !string.IsNullOrEmpty(GetModuleSettings().FacebookUserID.Trim()))
                            {
                                countfacebookJS.Text = BuildFacebookCountScript(GetModuleSettings().FacebookUserID);
                            }
                        }
                    }

                    // The browser capability flag is taken first. The user-agent pattern runs only
                    // when that flag says the device is not mobile and a user agent is present, so
                    // the pattern can turn a desktop result into mobile but never the reverse. The
                    // final flag is appended as "_M_m" to every list cache key, so mobile and
                    // desktop lists are cached separately.
                    SetIsMobileDevice(Request.Browser.IsMobileDevice);
                    if (!GetIsMobileDevice() && !String.IsNullOrEmpty(Request.UserAgent))
                    {
                        SetIsMobileDevice(new Regex(@"(android|bb\d+|meego).+mobile|avantgo|bada\/|blackberry|blazer|compal|elaine|fennec|hiptop|iemobile|ip(hone|od)|iris|kindle|lge |maemo|midp|mmp|netfront|opera m(ob|in)i|palm( os)?|phone|p(ixi|re)\/|plucker|pocket|psp|series(4|6)0|symbian|treo|up\.(browser|link)|vodafone|wap|windows (ce|phone)|xda|xiino", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled).IsMatch(Request.UserAgent));
                    }

                    // articleResolved records that the direct-link check or the
                    // filter-by-article-ID check has already decided what this request shows.
                    // While it is true, no list range is computed and the whole list selection
                    // block is skipped.
                    bool articleResolved = false;
                    // A direct article link counts only when article links are not set to open in
                    // list mode, ArticlesID is present, and AID equals this module's ID. A link
                    // whose AID names another module is ignored here, so this module falls through
                    // to its normal list.
                    if (
                        GetModuleSettings().OpenArticleLinkInListMode == false 
                        && !string.IsNullOrEmpty(filterByArticlesID)
                        && Request.QueryString["AID"] != null 
                        && Request.QueryString["AID"] == ModuleId.ToString())
                    {
                        articleResolved = true;
                        isArticleMode = true;
                        // ConvertToIntSql writes the parsed value straight into
                        // publicOpenArticleID. A positive RID selects one occurrence of a
                        // recurring article. A missing, unparsable, zero or negative RID leaves
                        // publicRecurringID unchanged.
                        if (StringHelpers.ConvertToIntSql(filterByArticlesID, out publicOpenArticleID))
                        {
                            // open article
                            int recurringID = 0;
                            if (Request.QueryString["RID"] != null && int.TryParse(Request.QueryString["RID"], out recurringID) && recurringID > 0)
                            {
                                publicRecurringID = recurringID;
                            }
                        }
                        else
                        {
                            // wrong URL for specified article, the article is not displayed
                            isArticleLoaded = true;
                            pnlViewArticle.Visible = false;
                        }                    
                    }

                    if (!articleResolved)
                    {
                        // The range is built from the query string and module settings. It carries
                        // ItemsFrom, ItemsTo, PagingIndex, NumberOfItemsToList and
                        // TotalNumberOfItems. It must be computed here, before the filter-by-ID
                        // block, because that block and every list branch below read listRange.
                        listRange = new ListHelpers.CalculateListArticlesFromTo(ModuleId, Request.QueryString, GetModuleSettings());
                    }

                    #region FilterByArticles
                    // The filter-by-article-ID setting applies only when no direct link was
                    // resolved, the setting is on, ArticlesID is absent, and newsQueryStrings
                    // holds no "AID" entry.
                    if (!articleResolved && GetModuleSettings().FilterByArticleID && string.IsNullOrEmpty(filterByArticlesID) && !(newsQueryStrings.Any(t => t == "AID")))
                    {
                        articleResolved = true;
                        // The cached outcome depends only on portal and module, and it is read and
                        // written only for anonymous visitors (UserId -1). A signed-in user always
                        // queries, because that user's permissions can change which articles
                        // match.
                        string filteringCacheKey = "Filter_ArticleById_PID_" + PortalId + "_MID_" + ModuleId;
                        object filterByIDObject = null;
                        if (UserId == -1)
                        {
                            filterByIDObject = DataCache.GetCache(filteringCacheKey);
                        }
                        if (filterByIDObject != null)
                        {
                            // A cached entry holds either the single article to open, or, when
                            // ArticleExists is false, the fact that nothing should be shown.
                            var filterArticleByIdCache = filterByIDObject as ViewLanraVexNews.FilterArticleByIdCache;
                            if (filterArticleByIdCache.ArticleExists)
                            {
                                isArticleMode = true;
                                publicOpenArticleID = filterArticleByIdCache.ArticleID;
                                publicRecurringID = filterArticleByIdCache.RecurringID;
                            }                        
                            else
                            {   
                                isArticleLoaded = true;
                                pnlViewArticle.Visible = false;
                            }                        
                        }
                        else
                        {
                            // The query is limited to the current page (ItemsFrom to ItemsTo) and
                            // filtered by the module settings and the viewer's permissions.
                            NewsDataController ndc = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime);
                            newsArticles = ndc.NewsArticlesForDisplayListFilterByArticleIDs(PortalId, GetModuleSettings(), GetPermissions(),
                                listRange.ItemsFrom, listRange.ItemsTo);
                            // Results exist and this is the first page. ItemsFrom of 1 or less is
                            // treated as the first page.
                            if (newsArticles.listArticle.Count > 0 && listRange.ItemsFrom <= 1)
                            {                            
                                // The article opens directly only when the setting asks for it,
                                // exactly one article matched on the first page, and that article
                                // is not of the External detail type. Only this outcome and the
                                // no-match outcome are cached. A list of several matches is
                                // queried again on every request.
                                if (GetModuleSettings().FilterByArticlesOpenArticleDetails
                                    && (newsArticles.listArticle.Count == 1)
                                    && listRange.ItemsFrom <= 1
                                    && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External
                                    )
                                {
                                    // open the specified article
                                    isArticleMode = true;
                                    publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                    publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                    if (UserId == -1)
                                    {
                                        edsCacheManager.SetCache(filteringCacheKey, new ViewLanraVexNews.FilterArticleByIdCache {ArticleExists = true, ArticleID = publicOpenArticleID, RecurringID = publicRecurringID });
                                    }
                                }
                                else
                                {
                                    // With several matches, or when direct opening is off, the
                                    // page size becomes the number of articles returned. For
                                    // example, four matches give a page size of 4.
                                    SetPageSize(newsArticles.listArticle.Count);                                
                                }
                            }
                            else
                            {
                                // No match on the first page, or any request beyond the first
                                // page: the article panel is hidden and the closing load is
                                // blocked. For anonymous visitors a FilterArticleByIdCache with no
                                // values set is cached, and the check above reads its
                                // ArticleExists.
                                isArticleLoaded = true;
                                pnlViewArticle.Visible = false;
                                if (UserId == -1)
                                {                                
                                    edsCacheManager.SetCache(filteringCacheKey, new ViewLanraVexNews.FilterArticleByIdCache());
                                }
                            }
                        }
                    }
                    #endregion

                    // The query string chooses a list only when neither the direct link nor the
                    // filter-by-ID path resolved the request.
                    if (!articleResolved)
                    {
                        #region GetRequestValues
                        bool haveEvent;
                        // haveEvent is true when Event equals this module's ID, or when Event is
                        // "-1" and the module is set to show in all modules. Only with haveEvent
                        // do the day, month, year, category menu, tag, author, author group and
                        // search branches further down do any work.
                        if (Request.QueryString["Event"] != null)
                        {
                            haveEvent = (Request.QueryString["Event"] == ModuleId.ToString()
                                || (GetModuleSettings().ShowInAllModules == true && Request.QueryString["Event"] == "-1"));
                        }
                        else
                        {
                            haveEvent = false;
                        }

                        if (GetControlType() == NewsControlType.ArchiveControl)
                        {
                            #region BreadCrumbs
                            // Event is parsed as the ID of the module that produced the link, and
                            // New as a category ID. Both variables start at 0 before the
                            // TryParseIntPrimaryKeySql calls.
                            int eventPortalModuleID = 0;
                            int eventNewsID = 0;
                            StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["Event"], out eventPortalModuleID);
                            // A New category is used only when Event names this module, and using
                            // it turns on search mode. For example, on module 412, Event=412 with
                            // New=7 selects category 7 and sets isSearchMode.
                            if (StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["New"], out eventNewsID) && eventPortalModuleID == ModuleId)
                            {
                                SetSelectedCategoryId(eventNewsID);
                                isSearchMode = true;
                            }
                            else if (GetModuleSettings().ModuleBoundToCategory != -1 && eventPortalModuleID != ModuleId)
                            {
                                SetSelectedCategoryId(GetModuleSettings().ModuleBoundToCategory);
                            }
                            // Breadcrumb categories are loaded when a category is selected, or
                            // when eventPortalModuleID is still 0. They are loaded in the current
                            // locale.
                            if (GetSelectedCategoryId() != 0 || eventPortalModuleID == 0)
                            {
                                categories = CategoryDB.GetCategories(PortalId, ModuleId, GetSelectedCategoryId(), GetCurrentLocale());
                            }
                            #endregion BreadCrumbs
                        }
                        #endregion GetRequestValues

                        #region MAIN PART GetModuleArticlesByCategory
                        // The main category archive path runs only for the archive control and
                        // only when the breadcrumb logic chose a category. Otherwise the chain
                        // goes on to the Event-driven filters.
                        if (GetControlType() == NewsControlType.ArchiveControl && GetSelectedCategoryId() != 0)
                        {
                            try
                            {
                                // The event filter is stored as the list filter. includeEvents is
                                // the inverse of print mode, so a printed list leaves events out,
                                // and the value also becomes part of the cache key.
                                SetListFilter(GetEventFilter());
                                bool includeEvents = IsNotPrintMode();
                                DisplayListType displayListType = DisplayListType.All;
                                int? eventsLimitByDays = null;
                                EventsFilterType eventsFilterType = GetModuleSettings().EventsFilterType;

                                #region Module section
                                // Outside search mode, the module settings choose the list type.
                                // ShowArticles together with ShowOnlyEvents gives All.
                                // ShowOnlyEvents alone gives EventInformation. Any other
                                // combination gives ArticlesOnly. A limit in days on past events
                                // is used only in the two event cases, and only when
                                // PastEventsLimit is set to limit by date.
                                if (!isSearchMode)
                                {
                                    if (GetModuleSettings().ShowArticles && GetModuleSettings().ShowOnlyEvents)
                                    {
                                        displayListType = DisplayListType.All;
                                        if (GetModuleSettings().PastEventsLimit == StringHelpers.OPTION_LIMIT_EVENTS_BY_DATE)
                                        {
                                            eventsLimitByDays = GetModuleSettings().PastEventsLimitDays;
                                        }
                                    }
                                    else if (GetModuleSettings().ShowOnlyEvents)
                                    {
                                        displayListType = DisplayListType.EventInformation;                                
                                        if (GetModuleSettings().PastEventsLimit == StringHelpers.OPTION_LIMIT_EVENTS_BY_DATE)
                                        {
                                            eventsLimitByDays = GetModuleSettings().PastEventsLimitDays;
                                        }                                
                                    }
                                    else // default
                                    {
                                        displayListType = DisplayListType.ArticlesOnly;
                                    }
                                }
                                else
                                {
                                    // In search mode the query string decides instead. View=1
                                    // forces articles only, View=2 forces events only, and any
                                    // other number keeps All. A numeric EvLimitByDate replaces the
                                    // days limit.
                                    int viewType = 0;
                                    if (Request.QueryString["View"] != null && int.TryParse(Request.QueryString["View"], out viewType))
                                    {
                                        // forcing the display type
                                        switch (viewType)
                                        {
                                            case 1:
                                                displayListType = DisplayListType.ArticlesOnly;
                                                break;
                                            case 2:
                                                displayListType = DisplayListType.EventInformation;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    int eventsLimitByDaysFromQS = 0;
                                    if (Request.QueryString["EvLimitByDate"] != null && int.TryParse(Request.QueryString["EvLimitByDate"], out eventsLimitByDaysFromQS))
                                    {
                                        eventsLimitByDays = eventsLimitByDaysFromQS;
                                    }
                                }                        
                                #endregion

                                #region List cache
                                // A list is cached only when it is not ordered by a custom field
                                // and the instance is not social. It must also need no per-module
                                // or per-article permission query, or the visitor must be
                                // anonymous, because the key does not include the user. Only
                                // paging indexes below 6 are cached, so deeper pages are always
                                // queried.
                                if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                {
                                    if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                        || UserId == -1)
                                    {
                                        if (listRange.PagingIndex < 6)
                                        {
                                            // The key lists every input that changes this list:
                                            // portal, module, category, paging index, event
                                            // inclusion, list type, events day limit, WebP
                                            // support, page locale, the "_M_m" mobile marker, and
                                            // ListCacheKeyScope. For example, paging index 2 of
                                            // category 7 in module 412 on portal 0 gives a key
                                            // starting with "List_PID_0_MID_412_NCatID_7_Pag_2".
                                            SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_NCatID_" + GetSelectedCategoryId() + "_Pag_" +
                                                listRange.PagingIndex + "_inE_" + includeEvents + "_dLT_" + displayListType + "_eLim_" + eventsLimitByDays
                                                + "_W_" + GetAcceptsWebP() + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                            // The "as" cast gives null both for a missing entry
                                            // and for an entry of another type, and both cases are
                                            // handled as a miss.
                                            articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                            // On a hit, only the counts are restored here. The
                                            // page size becomes the cached number of list
                                            // articles, and AllItemsCountForPageing becomes the
                                            // cached total, so the pager can be drawn. Because
                                            // GetListFromCache now returns true, the list queries
                                            // below that check it are skipped.
                                            if (articleListCache != null)
                                            {
                                                SetListFromCache(true);
                                                // special code for the list
                                                SetPageSize(articleListCache.NumberOfListArticles);
                                                if (newsArticles == null)
                                                {
                                                    newsArticles = new NewsDataController.NewsArticles();
                                                }
                                                newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                            }
                                            else
                                            {
                                                // On a miss, an empty ListContentCacheData is
                                                // created and SetStoreListInCache marks this request
                                                // as the one that should fill it.
                                                articleListCache = new ListContentCacheData();
                                                SetStoreListInCache(true);
                                            }
                                        }
                                    }
                                }
                                #endregion

                                // openFirstListItem stays true unless the open-first-article logic
                                // settles on a single article. When it is false, the full list
                                // query and the title work below are skipped.
                                bool openFirstListItem = true;
                                NewsDataController nc = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime);
                                // There are two modes. With OpenCategoryArticleIfThereIsOnlyOne,
                                // an article opens only when the category has exactly one. Without
                                // it, the first article always opens.
                                if (GetModuleSettings().OpenCategoryFirstArticle)
                                {
                                    try
                                    {
                                        if (GetModuleSettings().OpenCategoryArticleIfThereIsOnlyOne)
                                        {
                                            if (!GetListFromCache())
                                            {
                                                // Items 1 to 3 are enough to tell one article from
                                                // several without loading a full page. On a cache
                                                // hit the query is skipped, and the count check
                                                // below runs on whatever newsArticles already holds.
                                                newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                    1, 3, secondaryFilterId, currentPageIndex,
                                                    GetModuleSettings().HideUnlocalizedItems, GetSelectedCategoryId(),
                                                    displayListType, eventsFilterType, eventsLimitByDays);
                                            }
                                            // Exactly one article that is not External: it is
                                            // shown in the article panel, the user dashboard is
                                            // hidden, the page size becomes 1, and its article and
                                            // recurring IDs are recorded for the closing load. If
                                            // that single article is External, the normal list is
                                            // shown instead.
                                            if (newsArticles.listArticle.Count == 1 
                                                && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                            {
                                                pnlViewArticle.Visible = true;
                                                pnlUserDashBoard.Visible = false;
                                                openFirstListItem = false;
                                                SetPageSize(1);
                                                isArticleMode = true;
                                                publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                            }
                                            else
                                            {
                                               openFirstListItem = true;
                                            }
                                        }
                                        else
                                        {
                                            // Always-open mode sets article mode and clears
                                            // openFirstListItem before the query, and fetches only
                                            // item 1. If nothing usable comes back, the article is
                                            // marked as loaded and the panel is hidden. No list is
                                            // shown either, because openFirstListItem is already
                                            // false.
                                            isArticleMode = true;
                                            openFirstListItem = false;
                                            if (!GetListFromCache())
                                            {
                                                newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                    1, 1, secondaryFilterId, currentPageIndex,
                                                    GetModuleSettings().HideUnlocalizedItems, GetSelectedCategoryId(),
                                                    displayListType, eventsFilterType, eventsLimitByDays);
                                            }
                                            if (newsArticles.listArticle.Count == 1
                                                && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                            {
                                                pnlViewArticle.Visible = true;
                                                pnlUserDashBoard.Visible = false;
                                                SetPageSize(1);
                                                publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                            }
                                            else
                                            {
                                                isArticleLoaded = true;
                                                pnlViewArticle.Visible = false;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure here is logged under "PageInitCategory1".
                                        // Setup continues with whatever flags were set before the
                                        // exception.
                                        DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCategory1", UserId, ModuleId, PortalSettings);
                                    }
                                }

                                if (openFirstListItem)
                                {
                                    #region MAIN LINE get articles by category ID
                                    // A social instance always queries, because lists are never
                                    // cached for it. With a page index it passes (0,
                                    // currentPageIndex). Otherwise, with a secondary filter, it
                                    // passes (secondaryFilterId, 0). When both are zero, no query
                                    // runs and newsArticles keeps its earlier value.
                                    if (GetModuleSettings().IsSocialInstance)
                                    {
                                        if (currentPageIndex != 0)
                                        {
                                            newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                listRange.ItemsFrom, listRange.ItemsTo, 0, currentPageIndex,
                                                GetModuleSettings().HideUnlocalizedItems, GetSelectedCategoryId(),
                                                displayListType, eventsFilterType, eventsLimitByDays);
                                        }
                                        else if (secondaryFilterId != 0)
                                        {
                                            newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, 0,
                                                GetModuleSettings().HideUnlocalizedItems, GetSelectedCategoryId(),
                                                displayListType, eventsFilterType, eventsLimitByDays);
                                        }
                                    }
                                    else if (!GetListFromCache())
                                    {
                                        // The regular path loads the current page (ItemsFrom to
                                        // ItemsTo) only on a cache miss.
                                        newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                            listRange.ItemsFrom, listRange.ItemsTo, 0, 0,
                                            GetModuleSettings().HideUnlocalizedItems, GetSelectedCategoryId(), displayListType,
                                            eventsFilterType, eventsLimitByDays);
                                    }
                                    // The category name is looked up in the current locale, and
                                    // the module title, currentFilter and the page title below all
                                    // use it.
                                    string categoryName = CategoryDB.GetCategoryName(PortalId, GetSelectedCategoryId(), GetCurrentLocale());
                                    if (GetModuleSettings().DynamicModuleConatinerTitle)
                                    {
                                        this.ModuleConfiguration.ModuleTitle = categoryName;
                                        currentFilter = categoryName;
                                    }
                                    //------------------------------------------ Title Modification -------------------
                                    if (GetModuleSettings().ModuleBoundToCategory != -1
                                        && (GetSelectedCategoryId() != GetModuleSettings().ModuleBoundToCategory) || (GetModuleSettings().ModuleBoundToCategory == -1))
                                    {
                                        // The condition groups as (bound and the shown category
                                        // differs from the bound one) or (module unbound). For
                                        // example, a module bound to category 5 that shows
                                        // category 8 gets the title "Category name - Portal name",
                                        // while showing category 5 keeps the page's own title.
                                        DefaultPage.Title = categoryName + " - " + PortalSettings.PortalName;
                                    }
                                    #endregion
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the category path is logged under
                                // "PageInitCategory". Execution then continues with the
                                // missing-articles check, using whatever newsArticles holds.
                                DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCategory", UserId, ModuleId, PortalSettings);
                            }
                        }
                        #endregion
                        else if ((haveEvent || GetControlType() != NewsControlType.MainControl) && newsQueryStrings.Any(t => t == "SRC"))
                        {
                            if (haveEvent)
                            {
                                if (Request.QueryString["Date"] != null)
                                {
                                    #region Date
                                    //display filter by Year, Month and Day
                                    string[] dateParts = Request.QueryString["Date"].Split(NewsHelpers.DateValueSep.ToCharArray(),
                                        StringSplitOptions.RemoveEmptyEntries);

                                    // Date is split on NewsHelpers.DateValueSep with empty parts
                                    // dropped. Its three parts are passed to SqlValidDate in
                                    // reverse order, and that call fills year, month and day only
                                    // for a valid date.
                                    var day = 0;
                                    var month = 0;
                                    var year = 0;
                                    // The filter module ID must be positive for the day view to
                                    // run. It is passed to the query and becomes part of the cache
                                    // key.
                                    int currentPortalModuleIDDateMethod = GetFilterModuleID();

                                    //one - day view
                                    if (currentPortalModuleIDDateMethod > 0 && dateParts.Length == 3 && CommonHelper.DateTimeHelper.SqlValidDate(dateParts[2],
                                            dateParts[1], dateParts[0], out year, out month, out day))
                                    {
                                        // The day runs from 00:00:00 to 23:59:59 in the portal's
                                        // time zone, and both ends are converted to UTC for the
                                        // query. For a portal at UTC+2, the day starts at 22:00:00
                                        // UTC on the previous calendar day.
                                        var fromDateTime =
                                            TimeZoneInfo.ConvertTimeToUtc(new DateTime(year, month, day, 0, 0, 0),
                                                PortalSettings.TimeZone);
                                        var toDateTime =
                                            TimeZoneInfo.ConvertTimeToUtc(new DateTime(year, month, day, 23, 59, 59),
                                                PortalSettings.TimeZone);
                                        // List type, events limit, view mode and print mode come
                                        // from the page's helper methods. The list filter is built
                                        // from the type and the limit before the cache key is
                                        // made, and all of these values go into the key.
                                        DisplayListType displayListType = GetDisplayListType();
                                        int? eventsLimitByDays = GetEventsLimitByDays();
                                        bool includeEvents = IsNotPrintMode();
                                        int viewMode = GetViewMode();
                                        bool printMode = IsPrintMode();
                                        bool retrieveArticles = true;
                                        SetListFilter(GetFilterForDisplayType(displayListType, eventsLimitByDays));

                                        #region List cache
                                        if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                        {
                                            if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                || UserId == -1)
                                            {
                                                if (listRange.PagingIndex < 6)
                                                {
                                                    // The raw Date value goes into the key, so two
                                                    // different spellings of the same day are cached
                                                    // under separate entries.
                                                    SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_DateQS_" + Request.QueryString["Date"] + "_Pag_" +
                                                        listRange.PagingIndex + "_fMID_" + currentPortalModuleIDDateMethod + "_inE_" + includeEvents + "_dLT_" + displayListType
                                                        + "_eLim_" + eventsLimitByDays + "_W_" + GetAcceptsWebP() + "_P_" + printMode + "_V_" + viewMode
                                                        + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                    articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                    if (articleListCache != null)
                                                    {
                                                        SetListFromCache(true);
                                                        // special code for the list
                                                        SetPageSize(articleListCache.NumberOfListArticles);
                                                        if (newsArticles == null)
                                                        {
                                                            newsArticles = new NewsDataController.NewsArticles();
                                                        }
                                                        newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                    }
                                                    else
                                                    {
                                                        articleListCache = new ListContentCacheData();
                                                        SetStoreListInCache(true);
                                                    }
                                                }
                                            }
                                        }
                                        #endregion

                                        // Both ends must pass CheckSQLDateTimeRange. A day outside
                                        // that range skips every query and title change for this
                                        // branch.
                                        if (StringHelpers.CheckSQLDateTimeRange(toDateTime) && StringHelpers.CheckSQLDateTimeRange(fromDateTime))
                                        {
                                            // These settings work like the category logic.
                                            // If-only-one mode fetches items 1 to 2, which is
                                            // enough to see whether exactly one article exists.
                                            // Always-open mode fetches only item 1.
                                            if (GetModuleSettings().OpenFirstArticleByDate)
                                            {
                                                if (GetModuleSettings().OpenArticleByDateIfThereIsOnlyOne)
                                                {
                                                    if (!GetListFromCache())
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByCalendarDateRange(PortalId, GetModuleSettings(), GetPermissions(), 1, 2, secondaryFilterId, currentPageIndex,
                                                            currentPortalModuleIDDateMethod, includeEvents, printMode, viewMode,
                                                            fromDateTime, toDateTime,
                                                            displayListType, eventsLimitByDays);
                                                    }
                                                    if (newsArticles.listArticle.Count == 1 && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                                    {
                                                        // A single non-External article for the day opens
                                                        // directly, with page size 1, and the full day list
                                                        // is not fetched.
                                                        retrieveArticles = false;
                                                        SetPageSize(1);
                                                        isArticleMode = true;
                                                        publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                        publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                                    }
                                                    else
                                                    {
                                                        retrieveArticles = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // Always-open mode commits to article mode before
                                                    // querying. If no usable first article comes back,
                                                    // the article is marked as loaded and the panel is
                                                    // hidden, and retrieveArticles stays false, so no
                                                    // list appears either.
                                                    isArticleMode = true;
                                                    retrieveArticles = false;
                                                    if (!GetListFromCache())
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByCalendarDateRange(PortalId, GetModuleSettings(), GetPermissions(), 1, 1, secondaryFilterId, currentPageIndex,
                                                            currentPortalModuleIDDateMethod, includeEvents, printMode, viewMode,
                                                            fromDateTime, toDateTime,
                                                            displayListType, eventsLimitByDays);
                                                    }
                                                    if (newsArticles.listArticle.Count == 1 && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                                    {
                                                        SetPageSize(1);
                                                        publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                        publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                                    }
                                                    else
                                                    {
                                                        isArticleLoaded = true;
                                                        pnlViewArticle.Visible = false;
                                                    }                                           
                                                }
                                            }
                                            // The full page for the day is queried only when no
                                            // single article was chosen and the list did not come
                                            // from cache. A failure is logged as
                                            // "PageInitCalendarNewsByDate" and leaves newsArticles
                                            // as it was.
                                            if (retrieveArticles)
                                            {
                                                try
                                                {
                                                    if (!GetListFromCache())
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByCalendarDateRange(PortalId, GetModuleSettings(), GetPermissions(), 
                                                            listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, currentPageIndex,
                                                            currentPortalModuleIDDateMethod, includeEvents, printMode, viewMode,
                                                            fromDateTime, toDateTime,
                                                            displayListType, eventsLimitByDays);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCalendarNewsByDate", UserId, ModuleId, PortalSettings);
                                                }
                                            }

                                            if (GetModuleSettings().DynamicModuleConatinerTitle)
                                            {
                                                // The title is the day as a short date in the
                                                // current thread culture, so its format follows the
                                                // visitor's culture.
                                                this.ModuleConfiguration.ModuleTitle = new DateTime(year, month, day, 0, 0, 0).ToShortDateString();
                                                currentFilter = new DateTime(year, month, day, 0, 0, 0).ToShortDateString();
                                            }

                                            // On a cache miss, the number of articles fetched and
                                            // the total for paging are copied into the holder
                                            // created during the cache lookup.
                                            if (GetStoreListInCache())
                                            {
                                                articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["Month"] != null)
                                {
                                    #region Month
                                    //display filter by Year and Month
                                    string[] dateParts = Request.QueryString["Month"].Split(NewsHelpers.DateValueSep.ToCharArray(),
                                        StringSplitOptions.RemoveEmptyEntries);

                                    // Month must split into exactly two parts, and they are passed
                                    // to SqlValidDate in reverse order to give year and month.
                                    int year = 0;
                                    int month = 0;
                                    int currentPortalModuleIDYearMonthMethod = GetFilterModuleID();

                                    if (currentPortalModuleIDYearMonthMethod > 0
                                        && dateParts.Length == 2 && CommonHelper.DateTimeHelper.SqlValidDate(
                                        dateParts[1], dateParts[0], out year, out month))
                                    {
                                        try
                                        {
                                            // The month runs from its first second to one second
                                            // before the next month starts. AddMonths takes care
                                            // of month length, so February of a leap year ends on
                                            // the 29th at 23:59:59. Both ends are then converted
                                            // from the portal's time zone to UTC.
                                            var fromDateTime = new DateTime(year, month, 1, 0, 0, 0);

                                            var toDateTime = fromDateTime.AddMonths(1).AddSeconds(-1);

                                            fromDateTime = TimeZoneInfo.ConvertTimeToUtc(fromDateTime, PortalSettings.TimeZone);
                                            toDateTime = TimeZoneInfo.ConvertTimeToUtc(toDateTime, PortalSettings.TimeZone);
                                            DisplayListType displayListType = GetDisplayListType();
                                            int? eventsLimitByDays = GetEventsLimitByDays();
                                            bool includeEvents = IsNotPrintMode();
                                            int viewMode = GetViewMode();
                                            bool printMode = IsPrintMode();
                                            SetListFilter(GetFilterForDisplayType(displayListType, eventsLimitByDays));

                                            #region List cache
                                            if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                            {
                                                if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                    || UserId == -1)
                                                {
                                                    if (listRange.PagingIndex < 6)
                                                    {
                                                        // The raw Month value and the filter module ID are
                                                        // in this key, along with the same list, locale,
                                                        // WebP and device inputs as the other keys.
                                                        SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_MonthQS_" + Request.QueryString["Month"] + "_Pag_" +
                                                            listRange.PagingIndex + "_fMID_" + currentPortalModuleIDYearMonthMethod + "_inE_" + includeEvents + "_dLT_" + displayListType
                                                            + "_eLim_" + eventsLimitByDays + "_W_" + GetAcceptsWebP() + "_P_" + printMode + "_V_" + viewMode
                                                            + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                        articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                        if (articleListCache != null)
                                                        {
                                                            SetListFromCache(true);
                                                            // special code for the list
                                                            SetPageSize(articleListCache.NumberOfListArticles);
                                                            if (newsArticles == null)
                                                            {
                                                                newsArticles = new NewsDataController.NewsArticles();
                                                            }
                                                            newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                        }
                                                        else
                                                        {
                                                            articleListCache = new ListContentCacheData();
                                                            SetStoreListInCache(true);
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion

                                            if (StringHelpers.CheckSQLDateTimeRange(toDateTime) && StringHelpers.CheckSQLDateTimeRange(fromDateTime))
                                            {
                                                if (!GetListFromCache())
                                                {
                                                    // Month and year ranges use the archive date-range
                                                    // query, while the day view uses the calendar
                                                    // date-range query. Counts are copied for caching
                                                    // right after a fresh fetch.
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .DisplayListByArchiveDateRange(PortalId, GetModuleSettings(), GetPermissions(), 
                                                        listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, currentPageIndex,
                                                        currentPortalModuleIDYearMonthMethod, includeEvents, printMode, viewMode,
                                                        fromDateTime, toDateTime,
                                                        displayListType, eventsLimitByDays);
                                                    if (GetStoreListInCache())
                                                    {
                                                        articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                        articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                                    }
                                                }
                                                if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                {
                                                    // "MMMM yyyy" gives the full month name and the
                                                    // four-digit year in the current culture.
                                                    this.ModuleConfiguration.ModuleTitle = new DateTime(year, month, 1, 0, 0, 0).ToString("MMMM yyyy");
                                                    currentFilter = new DateTime(year, month, 1, 0, 0, 0).ToString("MMMM yyyy");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure anywhere in the month view, including
                                            // while building the date range, is logged as
                                            // "PageInitCalendarNewsByMonth".
                                            DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCalendarNewsByMonth", UserId, ModuleId, PortalSettings);
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["Year"] != null)
                                {
                                    #region Year
                                    int year = 0;
                                    int currentPortalModuleIDYearMethod = GetFilterModuleID();

                                    // SqlValidYear checks the raw Year value and fills year only
                                    // when it passes. A filter module ID of zero or less skips the
                                    // year view.
                                    if (currentPortalModuleIDYearMethod > 0 && CommonHelper.DateTimeHelper.SqlValidYear(
                                        Request.QueryString["Year"], out year))
                                    {
                                        try
                                        {
                                            // The year runs from 1 January 00:00:00 to 31 December
                                            // 23:59:59 local time. AddYears(1).AddSeconds(-1)
                                            // gives the last second, and both ends are then
                                            // converted to UTC.
                                            var fromDateTime = new DateTime(year, 1, 1, 0, 0, 0);

                                            var toDateTime = fromDateTime.AddYears(1).AddSeconds(-1);

                                            fromDateTime = TimeZoneInfo.ConvertTimeToUtc(fromDateTime, PortalSettings.TimeZone);
                                            toDateTime = TimeZoneInfo.ConvertTimeToUtc(toDateTime, PortalSettings.TimeZone);

                                            DisplayListType displayListType = GetDisplayListType();
                                            int? eventsLimitByDays = GetEventsLimitByDays();
                                            bool includeEvents = IsNotPrintMode();
                                            int viewMode = GetViewMode();
                                            bool printMode = IsPrintMode();
                                            SetListFilter(GetFilterForDisplayType(displayListType, eventsLimitByDays));

                                            #region List cache
                                            if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                            {
                                                if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                    || UserId == -1)
                                                {
                                                    if (listRange.PagingIndex < 6)
                                                    {
                                                        // The year key uses the "_ArchQS_" marker with the
                                                        // raw Year value. Otherwise it follows the same
                                                        // scheme as the month key.
                                                        SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_ArchQS_" + Request.QueryString["Year"] + "_Pag_" +
                                                            listRange.PagingIndex + "_fMID_" + currentPortalModuleIDYearMethod + "_inE_" + includeEvents + "_dLT_" + displayListType
                                                            + "_eLim_" + eventsLimitByDays + "_W_" + GetAcceptsWebP() + "_P_" + printMode + "_V_" + viewMode
                                                            + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                        articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                        if (articleListCache != null)
                                                        {
                                                            SetListFromCache(true);
                                                            // special code for the list
                                                            SetPageSize(articleListCache.NumberOfListArticles);
                                                            if (newsArticles == null)
                                                            {
                                                                newsArticles = new NewsDataController.NewsArticles();
                                                            }
                                                            newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                        }
                                                        else
                                                        {
                                                            articleListCache = new ListContentCacheData();
                                                            SetStoreListInCache(true);
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion

                                            if (StringHelpers.CheckSQLDateTimeRange(toDateTime) && StringHelpers.CheckSQLDateTimeRange(fromDateTime))
                                            {
                                                if (!GetListFromCache())
                                                {
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .DisplayListByArchiveDateRange(PortalId, GetModuleSettings(), GetPermissions(), 
                                                        listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, currentPageIndex,
                                                        currentPortalModuleIDYearMethod, includeEvents, printMode, viewMode,
                                                        fromDateTime, toDateTime,
                                                        displayListType, eventsLimitByDays);

                                                    if (GetStoreListInCache())
                                                    {
                                                        articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                        articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                                    }
                                                }
                                                if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                {
                                                    // Only the four-digit year is shown as the module
                                                    // title and as currentFilter.
                                                    this.ModuleConfiguration.ModuleTitle = new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy");
                                                    currentFilter = new DateTime(year, 1, 1, 0, 0, 0).ToString("yyyy");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCalendarNewsByMonth", UserId, ModuleId, PortalSettings);
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["New"] != null && Request.QueryString["SRC"] == null)
                                {
                                    #region Category menu
                                    // New names a category from a category menu. This branch runs
                                    // only when SRC is absent, because the custom-field search
                                    // branch reads New for a different purpose.
                                    int newsCategoryID = 0;
                                    if (StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["New"], out newsCategoryID))
                                    {
                                        // When the menu module ID is positive and its settings
                                        // exist, the menu's EventsFilterType replaces the module's
                                        // own setting.
                                        int menuModuleID = GetFilterModuleID();
                                        EventsFilterType eventsFilterType = GetModuleSettings().EventsFilterType;
                                        if (menuModuleID > 0)
                                        {
                                            var menuSettings = new MenuController().GetMenuSettings(PortalId, menuModuleID, true);
                                            if (menuSettings != null)
                                            {
                                                eventsFilterType = menuSettings.EventsFilterType;
                                            }
                                        }
                                        DisplayListType displayListType = GetDisplayListType();
                                        bool printMode = IsPrintMode();
                                        int? eventsLimitByDays = GetEventsLimitByDays();
                                        // includeEvents stays true when no menu module is known
                                        // (ID of zero or less). Only with a menu module does print
                                        // mode turn events off.
                                        bool includeEvents = true;
                                        if (menuModuleID > 0)
                                        {
                                            includeEvents = IsNotPrintMode();
                                        }
                                        SetListFilter(GetFilterForDisplayType(displayListType, eventsLimitByDays));

                                        #region List cache
                                        if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                        {
                                            if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                || UserId == -1)
                                            {
                                                if (listRange.PagingIndex < 6)
                                                {
                                                    // The menu key holds the category, paging index,
                                                    // menu module, event inclusion, list type, events
                                                    // limit, WebP flag, print mode, locale, device
                                                    // marker and scope.
                                                    SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_NCatID_" + newsCategoryID + "_Pag_" +
                                                        listRange.PagingIndex + "_fMID_" + menuModuleID + "_inE_" + includeEvents + "_dLT_" + displayListType
                                                        + "_eLim_" + eventsLimitByDays + "_W_" + GetAcceptsWebP() + "_P_" + printMode
                                                        + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                    articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                    if (articleListCache != null)
                                                    {
                                                        SetListFromCache(true);
                                                        // special code for the list
                                                        SetPageSize(articleListCache.NumberOfListArticles);
                                                        if (newsArticles == null)
                                                        {
                                                            newsArticles = new NewsDataController.NewsArticles();
                                                        }
                                                        newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                    }
                                                    else
                                                    {
                                                        articleListCache = new ListContentCacheData();
                                                        SetStoreListInCache(true);
                                                    }
                                                }
                                            }
                                        }
                                        #endregion

                                        // The single-article logic here matches the category
                                        // archive path. If-only-one mode probes items 1 to 3, and
                                        // always-open mode fetches item 1. The outcome decides
                                        // whether the full list below is loaded.
                                        bool openFirstListItem = true;

                                        if (GetModuleSettings().OpenCategoryFirstArticle)
                                        {
                                            try
                                            {
                                                NewsDataController nc = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime);
                                                if (GetModuleSettings().OpenCategoryArticleIfThereIsOnlyOne)
                                                {
                                                    if (!GetListFromCache())
                                                    {
                                                        newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                        1, 3, secondaryFilterId, currentPageIndex,
                                                        printMode, newsCategoryID,
                                                        displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                    // Exactly one non-External article opens directly
                                                    // with page size 1. Any other result leaves
                                                    // openFirstListItem true so the list loads.
                                                    if (newsArticles.listArticle.Count == 1 && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                                    {
                                                        openFirstListItem = false;
                                                        SetPageSize(1);
                                                        isArticleMode = true;
                                                        publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                        publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                                    }
                                                    else
                                                    {
                                                        openFirstListItem = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // Always-open mode sets article mode first. If
                                                    // nothing usable returns, the article is marked as
                                                    // loaded and the panel is hidden, and no list loads
                                                    // because openFirstListItem is false.
                                                    isArticleMode = true;
                                                    openFirstListItem = false;
                                                    if (!GetListFromCache())
                                                    {
                                                        newsArticles = nc.DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                        1, 1, secondaryFilterId, currentPageIndex,
                                                        printMode, newsCategoryID,
                                                        displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                    if (newsArticles.listArticle.Count == 1 && newsArticles.listArticle[0].ArticleDetailType != ArticleDetailType.External)
                                                    {
                                                        SetPageSize(1);
                                                        publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                                        publicRecurringID = newsArticles.listArticle[0].RecurringID;
                                                    }
                                                    else
                                                    {
                                                        isArticleLoaded = true;
                                                        pnlViewArticle.Visible = false;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCategory1", UserId, ModuleId, PortalSettings);
                                            }
                                        }
                                        if (openFirstListItem)
                                        {
                                            try
                                            {
                                                if (!GetListFromCache())
                                                {
                                                    // The full page for the category is fetched only on
                                                    // a cache miss. The title work below runs on both
                                                    // hits and misses.
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .DisplayListByCategoryMenu(GetModuleSettings(), GetPermissions(),
                                                        listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, currentPageIndex,
                                                        printMode, newsCategoryID,
                                                        displayListType, eventsFilterType, eventsLimitByDays);
                                                }

                                                // Title work runs when the module title is dynamic,
                                                // or the portal's page title template is longer than
                                                // 5 characters, or the template is exactly "*". The
                                                // category name is looked up only in that case.
                                                if (GetModuleSettings().DynamicModuleConatinerTitle || GetPortalSettings().PageTitleTemplate.Length > 5 || GetPortalSettings().PageTitleTemplate == "*")
                                                {
                                                    var categoryName = CategoryDB.GetCategoryName(PortalId, newsCategoryID, GetCurrentLocale());
                                                    if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                    {
                                                        this.ModuleConfiguration.ModuleTitle = categoryName;
                                                        currentFilter = categoryName;
                                                    }

                                                    if (GetPortalSettings().PageTitleTemplate.Length > 5)
                                                    {
                                                        // A "(*)" at the very start is removed before every
                                                        // "*" is stripped, so it leaves no "()" behind in
                                                        // the title.
                                                        var tmpTitle = GetPortalSettings().PageTitleTemplate.Clone().ToString();
                                                        if (tmpTitle.StartsWith("(*)"))
                                                        {
                                                            tmpTitle = StringHelpers.ReplaceFirst(tmpTitle, "(*)", "");
                                                        }

                                                        // "*" is dropped. A "(/)", "(//)" or "(///)" written
                                                        // right after the separator and a space is removed
                                                        // together with that separator. A bare "(/)" becomes
                                                        // the category name, a bare "(///)" the portal name,
                                                        // "(//)" is dropped, and "(-)" becomes the page's
                                                        // current title. The result is trimmed of spaces and
                                                        // then of separator characters at both ends. For
                                                        // example, template "(/) | (-)" with separator "|",
                                                        // category News and page title Home gives "News |
                                                        // Home".
                                                        DefaultPage.Title = tmpTitle.
                                                            Replace("*", "")
                                                            .Replace(GetPortalSettings().TitleItemSeparator + " (/)", "")
                                                            .Replace(GetPortalSettings().TitleItemSeparator + " (//)", "")
                                                            .Replace("(/)", categoryName)
                                                            .Replace(GetPortalSettings().TitleItemSeparator + " (///)", "")
                                                            .Replace("(//)", "")
                                                            .Replace("(///)", PortalSettings.PortalName)
                                                            .Replace("(-)", DefaultPage.Title)
                                                            .Trim()
                                                            .Trim(GetPortalSettings().TitleItemSeparator.ToCharArray());
                                                    }
                                                    else if (GetPortalSettings().PageTitleTemplate == "*")
                                                    {
                                                        // A template of exactly "*" gives "Category name -
                                                        // Portal name".
                                                        DefaultPage.Title = categoryName + " - " + PortalSettings.PortalName;
                                                    }

                                                    // The page number is appended only when the portal
                                                    // asks for it, a title exists, Pageno is set, and
                                                    // PageModuleIDQS names this module, so paging in
                                                    // another module on the page leaves this title
                                                    // alone. With title "News", separator "|", Pageno=3
                                                    // and a resource text of "Page {0}", the title
                                                    // becomes "News | Page 3".
                                                    if (GetPortalSettings().IncludePageNumberInPageTitle && !string.IsNullOrEmpty(DefaultPage.Title)
                                                        && !string.IsNullOrEmpty(Request.QueryString["Pageno"])
                                                        && !string.IsNullOrEmpty(Request.QueryString["PageModuleIDQS"])
                                                        && Request.QueryString["PageModuleIDQS"] == ModuleId.ToString())
                                                    {
                                                        DefaultPage.Title = DefaultPage.Title + " " +
                                                            GetPortalSettings().TitleItemSeparator + " " +
                                                            string.Format(Localization.GetString("PageNoInTitle.Text", MainControlResxFile), Request.QueryString["Pageno"]);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Failures in the menu list or title are logged
                                                // under "PageInitCategory", and the cache counts
                                                // below are still written.
                                                DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitCategory", UserId, ModuleId, PortalSettings);
                                            }
                                        }

                                        // This copy runs after both the single-article probe and
                                        // the full list path, so the cached counts match whatever
                                        // newsArticles holds last.
                                        if (GetStoreListInCache())
                                        {
                                            articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                            articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["TagIDQS"] != null)
                                {
                                    #region Tags
                                    // TagIDQS must parse as a primary key. Otherwise the tag
                                    // branch does nothing.
                                    int tagID = 0;
                                    if (StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["TagIDQS"], out tagID))
                                    {
                                        // When the filter module ID is positive and the tag
                                        // cloud's settings exist, the tag cloud's EventsFilterType
                                        // replaces the module's own.
                                        int tagFilterPortalModuleID = GetFilterModuleID();
                                        EventsFilterType eventsFilterType = GetModuleSettings().EventsFilterType;

                                        if (tagFilterPortalModuleID > 0)
                                        {
                                            var tagCloudSettings = new TagCloudController().GetTagCloudSettings(PortalId, tagFilterPortalModuleID);
                                            if (tagCloudSettings != null)
                                            {
                                                eventsFilterType = tagCloudSettings.EventsFilterType;
                                            }
                                        }

                                        bool printMode = IsPrintMode();
                                        bool includeEvents = IsNotPrintMode();
                                        // tagAuthorCategoriesMode starts as the page's view mode.
                                        // For a tag cloud without a bound module it is replaced
                                        // from the module settings below.
                                        int tagAuthorCategoriesMode = GetViewMode();
                                        DisplayListType displayListType = GetDisplayListType();
                                        int? eventsLimitByDays = GetEventsLimitByDays();
                                        SetListFilter(GetFilterForDisplayType(displayListType, eventsLimitByDays));

                                        #region List cache
                                        if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                        {
                                            if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                || UserId == -1)
                                            {
                                                if (listRange.PagingIndex < 6)
                                                {
                                                    // The tag key holds the tag ID, paging index, tag
                                                    // cloud module, event inclusion, list type, events
                                                    // limit, WebP flag, print mode, view mode, locale,
                                                    // device marker and scope.
                                                    SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_TID_" + tagID + "_Pag_" +
                                                        listRange.PagingIndex + "_tPMID_" + tagFilterPortalModuleID + "_inE_" + includeEvents + "_dLT_" + displayListType
                                                        + "_eLim_" + eventsLimitByDays + "_W_" + GetAcceptsWebP() + "_P_" + printMode + "_V_" + tagAuthorCategoriesMode
                                                        + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                    articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                    if (articleListCache != null)
                                                    {
                                                        SetListFromCache(true);
                                                        // special code for the list
                                                        SetPageSize(articleListCache.NumberOfListArticles);
                                                        if (newsArticles == null)
                                                        {
                                                            newsArticles = new NewsDataController.NewsArticles();
                                                        }
                                                        newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                    }
                                                    else
                                                    {
                                                        articleListCache = new ListContentCacheData();
                                                        SetStoreListInCache(true);
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        try
                                        {
                                            // Any non-zero filter module ID, negative values
                                            // included, takes the bound path. Only 0 takes the
                                            // unbound path below.
                                            if (tagFilterPortalModuleID != 0)
                                            {
                                                // Social instances query regardless of cache,
                                                // choosing between page index and secondary filter
                                                // as in the category path. With both zero, no query
                                                // runs.
                                                if (GetModuleSettings().IsSocialInstance)
                                                {
                                                    if (currentPageIndex != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, 0, currentPageIndex,
                                                            tagFilterPortalModuleID, includeEvents, printMode, tagAuthorCategoriesMode, tagID,
                                                            displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                    else if (secondaryFilterId != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, 0,
                                                            tagFilterPortalModuleID, includeEvents, printMode, tagAuthorCategoriesMode, tagID,
                                                            displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                }
                                                else if (!GetListFromCache())
                                                {
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                        listRange.ItemsFrom, listRange.ItemsTo, 0, 0,
                                                        tagFilterPortalModuleID, includeEvents, printMode, tagAuthorCategoriesMode, tagID,
                                                        displayListType, eventsFilterType, eventsLimitByDays);
                                                }
                                            }
                                            else
                                            { // tag cloud without a bound module
                                                // With no bound module, the category mode comes from
                                                // module settings: 2 when child categories are added
                                                // automatically, 0 when all categories are shown,
                                                // and 1 otherwise. The filter module argument is
                                                // passed as 0.
                                                if (GetModuleSettings().AutoAddChildCategories)
                                                {
                                                    tagAuthorCategoriesMode = 2;
                                                }
                                                else if (GetModuleSettings().ShowAllCategories)
                                                {
                                                    tagAuthorCategoriesMode = 0;
                                                }
                                                else
                                                {
                                                    tagAuthorCategoriesMode = 1;
                                                }

                                                if (GetModuleSettings().IsSocialInstance)
                                                {
                                                    if (currentPageIndex != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, 0, currentPageIndex,
                                                            0, GetModuleSettings().ShowAllAuthors, printMode, tagAuthorCategoriesMode, tagID,
                                                            displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                    else if (secondaryFilterId != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, 0,
                                                            0, GetModuleSettings().ShowAllAuthors, printMode, tagAuthorCategoriesMode, tagID,
                                                            displayListType, eventsFilterType, eventsLimitByDays);
                                                    }
                                                }
                                                else if (!GetListFromCache())
                                                {
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .DisplayListByTagId(GetModuleSettings(), GetPermissions(),
                                                        listRange.ItemsFrom, listRange.ItemsTo, 0, 0,
                                                        0, GetModuleSettings().ShowAllAuthors, printMode, tagAuthorCategoriesMode, tagID,
                                                        displayListType, eventsFilterType, eventsLimitByDays);
                                                }
                                            }

                                            // Counts are copied for caching after either path, so
                                            // a cache hit, which set no fresh list, is not
                                            // involved because GetStoreListInCache is set only on
                                            // a miss.
                                            if (GetStoreListInCache())
                                            {
                                                articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                            }

                                            if (GetModuleSettings().DynamicModuleConatinerTitle || GetPortalSettings().PageTitleTemplate.Length > 5 || GetPortalSettings().PageTitleTemplate == "*")
                                            {
                                                if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                {
                                                    // The tag name is looked up in the current locale
                                                    // and used as both currentFilter and the module
                                                    // title.
                                                    currentFilter = TagCloudDB.GetTagName(tagID, GetCurrentLocale());
                                                    this.ModuleConfiguration.ModuleTitle = currentFilter;
                                                }

                                                if (GetPortalSettings().PageTitleTemplate.Length > 5)
                                                {
                                                    // Here "*" is dropped, and a separator-prefixed
                                                    // "(/)", "(///)" or "(//)" is removed together with
                                                    // its separator. A bare "(/)" becomes the tag name,
                                                    // a bare "(///)" the portal name, and "(-)" the
                                                    // current page title, and the result is trimmed of
                                                    // spaces and separator characters.
                                                    DefaultPage.Title = GetPortalSettings().PageTitleTemplate.
                                                                  Replace("*", "")
                                                                  .Replace(GetPortalSettings().TitleItemSeparator + " (/)", "")
                                                                  .Replace("(/)", TagCloudDB.GetTagName(tagID, GetCurrentLocale()))
                                                                  .Replace(GetPortalSettings().TitleItemSeparator + " (///)", "")
                                                                  .Replace(GetPortalSettings().TitleItemSeparator + " (//)", "")
                                                                  .Replace("(///)", PortalSettings.PortalName)
                                                                  .Replace("(-)", DefaultPage.Title)
                                                                  .Trim()
                                                                  .Trim(GetPortalSettings().TitleItemSeparator.ToCharArray());
                                                }
                                                else if (GetPortalSettings().PageTitleTemplate == "*")
                                                {
                                                    // A "*" template puts the portal name first: "Portal
                                                    // name - Tag name".
                                                    DefaultPage.Title = PortalSettings.PortalName + " - " + TagCloudDB.GetTagName(tagID, GetCurrentLocale());
                                                }

                                                if (GetPortalSettings().IncludePageNumberInPageTitle && !string.IsNullOrEmpty(DefaultPage.Title)
                                                    && !string.IsNullOrEmpty(Request.QueryString["Pageno"])
                                                    && !string.IsNullOrEmpty(Request.QueryString["PageModuleIDQS"])
                                                    && Request.QueryString["PageModuleIDQS"] == ModuleId.ToString())
                                                {
                                                    DefaultPage.Title = DefaultPage.Title + " " +
                                                        GetPortalSettings().TitleItemSeparator + " " +
                                                        string.Format(Localization.GetString("PageNoInTitle.Text", MainControlResxFile), Request.QueryString["Pageno"]);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failure while querying or titling the tag list
                                            // is logged under "PageInitTag1".
                                            DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitTag1", UserId, ModuleId, PortalSettings);
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["AuthorIDQS"] != null)
                                {
                                    #region User/Author ID
                                    int userID = 0;
                                    try
                                    {
                                        // AuthorIDQS is parsed with plain int.TryParse, and the
                                        // author branch runs only when that succeeds.
                                        if (int.TryParse(Request.QueryString["AuthorIDQS"], out userID))
                                        {
                                            #region List cache
                                            if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                            {
                                                if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                    || UserId == -1)
                                                {
                                                    if (listRange.PagingIndex < 6)
                                                    {
                                                        // The author key holds only portal, module, author
                                                        // ID, WebP flag, paging index, locale, device marker
                                                        // and scope. List type and event settings do not
                                                        // vary this list.
                                                        SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_AuthorID_" + userID + "_W_" + GetAcceptsWebP() + "_Pag_" +
                                                            listRange.PagingIndex + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                        articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                        if (articleListCache != null)
                                                        {
                                                            SetListFromCache(true);
                                                            // special code for the list
                                                            SetPageSize(articleListCache.NumberOfListArticles);
                                                            if (newsArticles == null)
                                                            {
                                                                newsArticles = new NewsDataController.NewsArticles();
                                                            }
                                                            newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                        }
                                                        else
                                                        {
                                                            articleListCache = new ListContentCacheData();
                                                            SetStoreListInCache(true);
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                            if (!GetListFromCache())
                                            {
                                                // A social instance chooses between page index and
                                                // secondary filter, as in the other list paths. With
                                                // both zero, no author query runs.
                                                if (GetModuleSettings().IsSocialInstance)
                                                {
                                                    if (currentPageIndex != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .NewsArticlesByAuthor(PortalId, GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, 0, currentPageIndex, userID);
                                                    }
                                                    else if (secondaryFilterId != 0)
                                                    {
                                                        newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                            .NewsArticlesByAuthor(PortalId, GetModuleSettings(), GetPermissions(),
                                                            listRange.ItemsFrom, listRange.ItemsTo, secondaryFilterId, 0, userID);
                                                    }
                                                }
                                                else
                                                {
                                                    newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                        .NewsArticlesByAuthor(PortalId, GetModuleSettings(), GetPermissions(),
                                                        listRange.ItemsFrom, listRange.ItemsTo, 0, 0, userID);
                                                }
                                                if (GetStoreListInCache())
                                                {
                                                    articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                    articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                                }
                                            }

                                            // Only the template length gates the page title here,
                                            // so a template of exactly "*" changes nothing. The
                                            // author's display name is looked up once and shared
                                            // by the module title and the page title.
                                            if (GetModuleSettings().DynamicModuleConatinerTitle || GetPortalSettings().PageTitleTemplate.Length > 5)
                                            {
                                                var authorDisplayName = DataAccess.SelectAuthorDisplayName(userID);

                                                if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                {
                                                    this.ModuleConfiguration.ModuleTitle = authorDisplayName;
                                                    currentFilter = authorDisplayName;
                                                }

                                                if (GetPortalSettings().PageTitleTemplate.Length > 5)
                                                {
                                                    // "*" is dropped, a separator-prefixed "(///)" or
                                                    // "(//)" is removed with its separator, "(///)"
                                                    // becomes the portal name and "(-)" the current page
                                                    // title. "(/)" is not removed with its separator
                                                    // here.
                                                    DefaultPage.Title = GetPortalSettings().PageTitleTemplate.
                                                                  Replace("*", "")
                                                                  .Replace(GetPortalSettings().TitleItemSeparator + " (///)", "")
                                                                  .Replace(GetPortalSettings().TitleItemSeparator + " (//)", "")
                                                                  .Replace("(///)", PortalSettings.PortalName)
                                                                  .Replace("(-)", DefaultPage.Title)
                                                                  .Trim()
                                                                  .Trim(GetPortalSettings().TitleItemSeparator.ToCharArray());

                                                    // Any "(/)" left after trimming becomes the author's
                                                    // display name.
                                                    if (DefaultPage.Title.Contains("(/)"))
                                                    {
                                                        DefaultPage.Title = DefaultPage.Title.Replace("(/)", authorDisplayName);
                                                    }

                                                    if (GetPortalSettings().IncludePageNumberInPageTitle && !string.IsNullOrEmpty(DefaultPage.Title)
                                                        && !string.IsNullOrEmpty(Request.QueryString["Pageno"])
                                                        && !string.IsNullOrEmpty(Request.QueryString["PageModuleIDQS"])
                                                        && Request.QueryString["PageModuleIDQS"] == ModuleId.ToString())
                                                    {
                                                        DefaultPage.Title = DefaultPage.Title + " " +
                                                            GetPortalSettings().TitleItemSeparator + " " +
                                                            string.Format(Localization.GetString("PageNoInTitle.Text", MainControlResxFile), Request.QueryString["Pageno"]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any failure in the author path, including the
                                        // display-name lookup, is logged under "PageInitAuthor".
                                        DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitAuthor", UserId, ModuleId, PortalSettings);
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["AuthorGrpIDQS"] != null)
                                {
                                    #region User Groups
                                    int authorGroupID = 0;
                                    try
                                    {
                                        // AuthorGrpIDQS must parse as an integer. There is no
                                        // social variant of this query.
                                        if (int.TryParse(Request.QueryString["AuthorGrpIDQS"], out authorGroupID))
                                        {
                                            #region List cache
                                            if (!GetModuleSettings().OrderPosts.Contains(StringHelpers.FILTER_VALUE_OrderByCustomField) && !GetModuleSettings().IsSocialInstance)
                                            {
                                                if ((!GetModuleSettings().QueryModulePermissions && !GetModuleSettings().QueryPermissionsPerArticles)
                                                    || UserId == -1)
                                                {
                                                    if (listRange.PagingIndex < 6)
                                                    {
                                                        // The group key holds the WebP flag, then the group
                                                        // ID, paging index, locale, device marker and scope.
                                                        SetListCacheKey("List_PID_" + PortalId + "_MID_" + ModuleId + "_AuthorGrpID_" + GetAcceptsWebP() + "_" + authorGroupID + "_Pag_" +
                                                            listRange.PagingIndex + "_D_" + Localization.GetPageLocale(PortalSettings).Name + (GetIsMobileDevice() ? "_M_m" : "") + ListCacheKeyScope);

                                                        articleListCache = DataCache.GetCache(GetListCacheKey()) as ListContentCacheData;

                                                        if (articleListCache != null)
                                                        {
                                                            SetListFromCache(true);
                                                            // special code for the list
                                                            SetPageSize(articleListCache.NumberOfListArticles);
                                                            if (newsArticles == null)
                                                            {
                                                                newsArticles = new NewsDataController.NewsArticles();
                                                            }
                                                            newsArticles.AllItemsCountForPageing = articleListCache.AllContentCount;
                                                        }
                                                        else
                                                        {
                                                            articleListCache = new ListContentCacheData();
                                                            SetStoreListInCache(true);
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                            if (!GetListFromCache())
                                            {
                                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime)
                                                    .NewsArticlesByAuthorGroup(PortalId, GetModuleSettings(), GetPermissions(),
                                                    listRange.ItemsFrom, listRange.ItemsTo, authorGroupID);
                                                if (GetStoreListInCache())
                                                {
                                                    articleListCache.NumberOfListArticles = newsArticles.listArticle.Count;
                                                    articleListCache.AllContentCount = newsArticles.AllItemsCountForPageing;
                                                }
                                            }

                                            if (GetModuleSettings().DynamicModuleConatinerTitle)
                                            {
                                                // The group name is shown only when the module title
                                                // is dynamic, and the page title is left unchanged
                                                // in this branch.
                                                currentFilter = DataAccess.SelectAuthorGroupName(authorGroupID);
                                                this.ModuleConfiguration.ModuleTitle = currentFilter;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitAuthorGroup", UserId, ModuleId, PortalSettings);
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["SearchControl"] != null)
                                {
                                    #region Search
                                    // The text search needs a positive search module ID whose
                                    // search settings exist. Otherwise nothing is searched and
                                    // litSearchInfo is left unchanged.
                                    int searchModuleID = GetFilterModuleID();
                                    if (searchModuleID > 0)
                                    {
                                        var search = new SearchController().GetSearchSettings(PortalId, searchModuleID);
                                        if (search != null)
                                        {
                                            // The term is lowercased, URL-decoded and trimmed. An
                                            // empty result skips the search.
                                            string urlSearchTerm =
                                                HttpUtility.UrlDecode(Request.QueryString["SearchControl"].ToLower()).Trim();
                                            if (!string.IsNullOrEmpty(urlSearchTerm))
                                            {
                                                CustomFieldsDB.CustomFieldsSearchOptions searchCFDB =
                                                    new CustomFieldsDB.CustomFieldsSearchOptions() { UserInfo = UserInfo };

                                                // The helper calls split the term into a quoted
                                                // phrase, if any, and a list of word conditions. The
                                                // search runs only when at least one word condition
                                                // exists.
                                                string searchQuotationCondition = StringHelpers.GetSearchQuotationConditionPhrase(urlSearchTerm);
                                                List<string> searchStringCondition = StringHelpers.GetSearchConditionPhrase(urlSearchTerm);

                                                //Basic Search Query
                                                if (searchStringCondition.Count > 0)
                                                {
                                                    // The list filter comes from the search module's
                                                    // choice of articles and events and its events day
                                                    // limit, not from the news module's own display
                                                    // type.
                                                    SetListFilter(BuildFilterClause(search.SearchArticles, search.SearchEvents, search.SearchEventsLimitByDays));
                                                    try
                                                    {
                                                        CustomFieldsFilter filterCF = new CustomFieldsFilter();

                                                        // Text search sends an empty ArticlesQuery, so no
                                                        // custom-field SQL narrows the articles. Paging
                                                        // comes from listRange, and the current locale and
                                                        // daylight-saving setting are passed along.
                                                        searchCFDB.PortalID = PortalId;
                                                        searchCFDB.ArticlesQuery = string.Empty;
                                                        searchCFDB.ItemsFrom = listRange.ItemsFrom;
                                                        searchCFDB.ItemsTo = listRange.ItemsTo;
                                                        searchCFDB.NumberOfItemsToList = listRange.NumberOfItemsToList;
                                                        searchCFDB.LocaleCode = GetCurrentLocale();
                                                        searchCFDB.DaylightSavingTime = GetPortalSettings().DaylightSavingTime;

                                                        // secondaryFilterId and currentPageIndex are passed
                                                        // on only when positive, as the user ID and the
                                                        // group ID respectively.
                                                        if (secondaryFilterId > 0) searchCFDB.DNNUserID = secondaryFilterId;
                                                        if (currentPageIndex > 0) searchCFDB.DNNGroupID = currentPageIndex;

                                                        // Letter search maps the term to a letter filter.
                                                        // The "more" marker and the two "less" markers map
                                                        // to their StringHelpers values. A term found in the
                                                        // module's alphabet, compared case-insensitively,
                                                        // becomes that letter in upper case. Any other term
                                                        // leaves ByLetter empty, and then no query runs.
                                                        if (search.SearchType == StringHelpers.SearchType_SearchByLetter)
                                                        {
                                                            SearchController.SearchByLetterHelper sch = new SearchController.SearchByLetterHelper(PortalSettings, search);
                                                            filterCF.Alphabet = sch.SearchAlphabet;

                                                            if (urlSearchTerm.ToLower() == StringHelpers.SearchAlphabetMore)
                                                            {
                                                                filterCF.ByLetter = StringHelpers.SearchAlphabetMore;
                                                            }
                                                            else if (urlSearchTerm.ToLower() == StringHelpers.SearchAlphabetCfLess)
                                                            {
                                                                filterCF.ByLetter = StringHelpers.SearchAlphabetLess;
                                                            }
                                                            else if (urlSearchTerm.ToLower() == StringHelpers.SearchAlphabetArticlesLess)
                                                            {
                                                                filterCF.ByLetter = StringHelpers.SearchAlphabetDefaultIfNotApplicable;
                                                            }
                                                            else if (sch.SearchAlphabetList.Contains(urlSearchTerm, StringComparer.InvariantCultureIgnoreCase))
                                                            {
                                                                filterCF.ByLetter = sch.SearchAlphabetList.Where(a => a.ToLower() == urlSearchTerm.ToLower()).FirstOrDefault().ToUpper();
                                                            }

                                                            if (!string.IsNullOrEmpty(filterCF.ByLetter))
                                                            {
                                                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                                    , search, filterCF, searchCFDB);
                                                            }
                                                        }
                                                        else if (string.IsNullOrEmpty(searchQuotationCondition))
                                                        {
                                                            // Without quotes, the words are joined each with a
                                                            // leading space. For example, "red" and "car" give "
                                                            // red car".
                                                            foreach (string s in searchStringCondition)
                                                            {
                                                                filterCF.SearchFieldValue += " " + s;
                                                            }

                                                            newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                                , search, filterCF, searchCFDB);
                                                        }
                                                        else
                                                        {
                                                            // With a quoted phrase, the phrase alone is searched
                                                            // first. The result count then decides whether word
                                                            // results are used instead or added.
                                                            filterCF.SearchFieldValue += " " + searchQuotationCondition;
                                                            newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                                , search, filterCF, searchCFDB);

                                                            // nothing found for the whole phrase: search by the single words
                                                            if (newsArticles.listArticle.Count == 0)
                                                            {
                                                                filterCF.SearchFieldValue = string.Empty;
                                                                foreach (string s in searchStringCondition)
                                                                {
                                                                    filterCF.SearchFieldValue += " " + s;
                                                                }

                                                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                                    , search, filterCF, searchCFDB);
                                                            }
                                                            else if (newsArticles.listArticle.Count < 50)
                                                            {                                                
                                                                // few results for the whole phrase: append the results for the single words
                                                                filterCF.SearchFieldValue = string.Empty;
                                                                foreach (string s in searchStringCondition)
                                                                {
                                                                    filterCF.SearchFieldValue += " " + s;
                                                                }

                                                                NewsDataController.NewsArticles newsArticles2 = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                                    , search, filterCF, searchCFDB);
                                                                // The added word search only matters when it returns
                                                                // rows. Otherwise the phrase results stand
                                                                // unchanged.
                                                                if (newsArticles2.listArticle.Count > 0)
                                                                {
                                                                    // The merged list reports the word search's total
                                                                    // for paging. Each phrase result is removed from the
                                                                    // word results, and i steps back after RemoveAt so
                                                                    // the element that moved into that slot is checked
                                                                    // too. For example, phrase IDs 4 and 7 with word IDs
                                                                    // 7, 9, 4 and 12 give 4, 7, 9, 12.
                                                                    newsArticles.AllItemsCountForPageing = newsArticles2.AllItemsCountForPageing;
                                                                    foreach (var newArticle in newsArticles.listArticle)
                                                                    {
                                                                        for (int i = 0; i < newsArticles2.listArticle.Count; i++)
                                                                        {
                                                                            if (newsArticles2.listArticle[i].ArticleID == newArticle.ArticleID)
                                                                            {
                                                                                newsArticles2.listArticle.RemoveAt(i);
                                                                                i--;
                                                                            }
                                                                        }
                                                                    }
                                                                    if (newsArticles2.listArticle.Count > 0)
                                                                    {                                             
                                                                        newsArticles.listArticle.AddRange(newsArticles2.listArticle);
                                                                    }                                                                                                
                                                                }
                                                            }                                           
                                                        }

                                                        // The found count shows the total for paging, or 0
                                                        // when newsArticles is null.
                                                        litSearchInfo.Text = string.Format(
                                                            Localization.GetString("FoundArticles.Label", ControlResxFile),
                                                            newsArticles != null ? newsArticles.AllItemsCountForPageing : 0);

                                                        if (GetModuleSettings().DynamicModuleConatinerTitle)
                                                        {
                                                            currentFilter = urlSearchTerm;
                                                            this.ModuleConfiguration.ModuleTitle = urlSearchTerm;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A failure in the text search is logged under
                                                        // "PageInitSearch". The found-count text is then not
                                                        // updated.
                                                        DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "PageInitSearch", UserId, ModuleId, PortalSettings);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else if (Request.QueryString["SRC"] != null)
                                {
                                    #region Search with custom fields
                                    int searchModuleID;
                                    // SearchCF names the search module whose settings drive this
                                    // search. Without settings that name a fields template,
                                    // nothing is searched.
                                    if (StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["SearchCF"], out searchModuleID))
                                    {
                                        var settings = new SearchController().GetSearchSettings(PortalId, searchModuleID);

                                        if (settings != null && settings.FieldsTemplateID.HasValue)
                                        {
                                            CustomFieldsDB.CustomFieldsSearchOptions searchCFDB =
                                                new CustomFieldsDB.CustomFieldsSearchOptions() { UserInfo = UserInfo };
                                            // By default the search uses the search module's
                                            // fields template. With category field templates
                                            // enabled and a valid New, a non-zero template mapped
                                            // to that category replaces it.
                                            searchCFDB.QueryStringLoadFieldsTemplateID = settings.FieldsTemplateID.Value;

                                            int newsCategoryID = 0;
                                            if (settings.UseCategoriesFieldTemplates && Request.QueryString["New"] != null
                                                && StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["New"], out newsCategoryID))
                                            {
                                                int tmpID = SearchController.GetFieldTemplateByCategoryID(settings.ModuleID, newsCategoryID);
                                                if (tmpID != 0)
                                                {
                                                    searchCFDB.QueryStringLoadFieldsTemplateID = tmpID;
                                                }
                                            }

                                            string useQueryValue = string.Empty;
                                            string[] sParams = new string[2];

                                            #region Custom Field Filter
                                            // statementElements collects user, group and
                                            // logical-operator elements, and querySearchElement
                                            // collects value filters. Each entry becomes one
                                            // SELECT in the final SQL. sOperators maps a field
                                            // template ID to the distinct sub-template IDs chosen
                                            // for it.
                                            List<string> statementElements = new List<string>();
                                            List<string> querySearchElement = new List<string>();
                                            Dictionary<int, List<int>> sOperators = new Dictionary<int, List<int>>();
                                            CustomFieldsFilter filterCF = new CustomFieldsFilter();

                                            bool queryIsMalformed = false;

                                            // The owner and qualifier prefix the view name in the
                                            // generated SQL, so the query targets the configured
                                            // database owner.
                                            string ownerAndQualifier = EDNNewsConnectionManager.GetOwnerAndQualifier();

                                            // Each query-string key has the form type_id. The type
                                            // chooses a filter and the id names the field
                                            // template. Keys that match no case are ignored.
                                            foreach (string qStringKey in Request.QueryString.Keys)
                                            {
                                                // For example, "between_12" gives type "between"
                                                // with ID 12. "between_to_12" splits into "between",
                                                // "to", "12", so its second part is not numeric and
                                                // it is skipped as a key of its own. It is read only
                                                // as the partner of "between_12".
                                                sParams = qStringKey.Split('_');
                                                int keyID = 0;
                                                bool keyIsNumeric = sParams.Length > 1 && int.TryParse(sParams[1], out keyID);

                                                switch (sParams[0])
                                                {
                                                    // Full-text filter on one field. The first term
                                                    // matches Value either where NumericValue is NULL or
                                                    // through an N-prefixed Unicode literal. Every
                                                    // further term adds both forms with OR, so any one
                                                    // term is enough. Terms go through EscapeLikeValue,
                                                    // so "%", "_" and "[" in user input match literally.
                                                    case "text": //Search by full-text
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = HttpUtility.UrlDecode(Request.QueryString[qStringKey].ToLower()).Trim();
                                                        List<string> searchStringCondition = StringHelpers.GetSearchConditionPhrase(useQueryValue);

                                                        if (searchStringCondition.Any())
                                                        {
                                                            StringBuilder querySearchElementSB = new StringBuilder();
                                                            querySearchElementSB.Append("(x.FieldTemplateID =" + keyID + " AND (");

                                                            querySearchElementSB.Append(
                                                                "x.NumericValue is NULL and ( x.Value LIKE '%" + EscapeLikeValue(searchStringCondition[0]) + "%' ESCAPE '\\')");

                                                            querySearchElementSB.Append("OR (x.Value LIKE N'%" + EscapeLikeValue(searchStringCondition[0]) + "%' ESCAPE '\\')");

                                                            for (int i = 1; i < searchStringCondition.Count; i++)
                                                            {
                                                                querySearchElementSB.Append("OR (x.Value LIKE '%" + EscapeLikeValue(searchStringCondition[i]) + "%' ESCAPE '\\')");

                                                                querySearchElementSB.Append("OR (x.Value LIKE N'%" + EscapeLikeValue(searchStringCondition[i]) + "%' ESCAPE '\\')");
                                                            }

                                                            querySearchElementSB.Append(")"); // inner AND END
                                                            querySearchElementSB.Append(")"); // element BRACE END

                                                            querySearchElement.Add(querySearchElementSB.ToString());
                                                        }

                                                        break;
                                                    // Text equality on Value, with single quotes doubled
                                                    // so that "O'Neil" becomes the literal N'O''Neil'.
                                                    case "bit":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];

                                                        if (!string.IsNullOrEmpty(useQueryValue))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.Value = N'" + useQueryValue.Replace("'", "''") + "'))");
                                                        }
                                                        break;

                                                    // Only an integer value is written into the SQL.
                                                    // LIKE without wildcards compares NumericValue as
                                                    // text with that number.
                                                    case "int":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];

                                                        if (int.TryParse(useQueryValue, out int ValueToVerify))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.NumericValue LIKE N'" + ValueToVerify + "'))");
                                                        }

                                                        break;
                                                    // Numeric range with a partner key
                                                    // "between_to_<id>". Either end may be "false" to
                                                    // leave it open. For example, 10 and 20 give >= 10
                                                    // and <= 20, and "false" with 20 gives <= 20. A from
                                                    // value above the to value, or values that are
                                                    // neither numbers nor "false", mark the whole query
                                                    // as malformed.
                                                    case "between":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        string betweenToQueryValue = Request.QueryString["between_to_" + sParams[1]];

                                                        if (int.TryParse(useQueryValue, out int ValueToVerifyFrom) && int.TryParse(betweenToQueryValue, out int ValueToVerifyTo))
                                                        {
                                                            if (ValueToVerifyFrom <= ValueToVerifyTo)
                                                            {
                                                                querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.NumericValue <> '') AND CAST(x.NumericValue AS INT) >= " + ValueToVerifyFrom + " and CAST(x.NumericValue AS INT) <=" + ValueToVerifyTo + ")");
                                                            }
                                                            else
                                                            {
                                                                queryIsMalformed = true;
                                                            }
                                                        }
                                                        else if (useQueryValue == "false" && int.TryParse(betweenToQueryValue, out ValueToVerifyTo))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.NumericValue <> '') AND CAST(x.NumericValue AS INT) <=" + ValueToVerifyTo + ")");
                                                        }
                                                        else if (betweenToQueryValue == "false" && int.TryParse(useQueryValue, out ValueToVerifyFrom))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.NumericValue <> '') AND CAST(x.NumericValue AS INT) >= " + ValueToVerifyFrom + ")");
                                                        }
                                                        else
                                                        {
                                                            queryIsMalformed = true;
                                                        }

                                                        break;

                                                    // Parsed with the invariant culture, so "2.5" means
                                                    // two and a half whatever the server culture, and
                                                    // the value is written back into the SQL the same
                                                    // way.
                                                    case "float":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        if (decimal.TryParse(useQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal parsedUseQueryValue))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue LIKE N'" + parsedUseQueryValue.ToString(CultureInfo.InvariantCulture) + "'))");
                                                        }
                                                        break;
                                                    // Decimal range with the partner key
                                                    // "floatbetween_to_<id>", where "false" leaves an
                                                    // end open as with integers. Equal ends raise
                                                    // parsedFloatTo by 0.0001 only for the order check,
                                                    // while the SQL uses floatTo, the original upper
                                                    // bound. So 2.5 to 2.5 becomes >= 2.5 and <= 2.5.
                                                    // The CAST keeps four decimal places.
                                                    case "floatbetween":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        string floatToQueryValue = Request.QueryString["floatbetween_to_" + sParams[1]];

                                                        if (decimal.TryParse(useQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal parsedFloatFrom) && decimal.TryParse(floatToQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal parsedFloatTo))
                                                        {
                                                            decimal floatTo = parsedFloatTo;
                                                            if (parsedFloatFrom == parsedFloatTo)
                                                            {
                                                                parsedFloatTo += (decimal)0.0001;
                                                            }
                                                            if (parsedFloatFrom <= parsedFloatTo)
                                                            {
                                                                querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) >= " + parsedFloatFrom.ToString(CultureInfo.InvariantCulture) + " and CAST(x.DecimalValue AS DECIMAL(12,4)) <=" + floatTo.ToString(CultureInfo.InvariantCulture) + ")");
                                                            }
                                                            else
                                                            {
                                                                queryIsMalformed = true;
                                                            }
                                                        }
                                                        else if (useQueryValue == "false" && decimal.TryParse(floatToQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out parsedFloatTo))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) <= " + parsedFloatTo.ToString(CultureInfo.InvariantCulture) + ")");
                                                        }
                                                        else if (floatToQueryValue == "false" && decimal.TryParse(useQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out parsedFloatFrom))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) >= " + parsedFloatFrom.ToString(CultureInfo.InvariantCulture) + ")");
                                                        }
                                                        else
                                                        {
                                                            queryIsMalformed = true;
                                                        }

                                                        break;
                                                    // These values are compared as decimals, the same
                                                    // way as decimal ranges. The order check here is
                                                    // strict, so the 0.0001 added to equal ends lets a
                                                    // single-value range pass, and the SQL still uses
                                                    // decimalTo as the upper bound.
                                                    case "datetime":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        string rangeToQueryValue = Request.QueryString["floatbetween_to_" + sParams[1]];

                                                        if (decimal.TryParse(useQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal useQueryDecimalValue) && decimal.TryParse(rangeToQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal toDecimalValue))
                                                        {
                                                            decimal decimalTo = toDecimalValue;
                                                            if (useQueryDecimalValue == toDecimalValue)
                                                            {
                                                                toDecimalValue += (decimal)0.0001;
                                                            }
                                                            if (useQueryDecimalValue < toDecimalValue)
                                                            {
                                                                querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) >= " + useQueryDecimalValue.ToString(CultureInfo.InvariantCulture) + " and CAST(x.DecimalValue AS DECIMAL(12,4)) <=" + decimalTo.ToString(CultureInfo.InvariantCulture) + ")");
                                                            }
                                                            else
                                                            {
                                                                queryIsMalformed = true;
                                                            }
                                                        }
                                                        else if (useQueryValue == "false" && decimal.TryParse(rangeToQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out toDecimalValue))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) <= " + toDecimalValue.ToString(CultureInfo.InvariantCulture) + ")");
                                                        }
                                                        else if (rangeToQueryValue == "false" && decimal.TryParse(useQueryValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out useQueryDecimalValue))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.DecimalValue <> '') AND CAST(x.DecimalValue AS DECIMAL(12,4)) >= " + useQueryDecimalValue.ToString(CultureInfo.InvariantCulture) + ")");
                                                        }
                                                        else
                                                        {
                                                            queryIsMalformed = true;
                                                        }

                                                        break;
                                                    // Accepts "true" or "false" in any case through
                                                    // bool.TryParse, or the digits "0" and "1", and
                                                    // compares bitValue with 1 or 0. Any other value
                                                    // adds no filter.
                                                    case "bool":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        if (bool.TryParse(useQueryValue, out bool boolValue))
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.bitValue = " + (boolValue ? 1 : 0) + "))");
                                                        }
                                                        else if (useQueryValue == "0" || useQueryValue == "1")
                                                        {
                                                            querySearchElement.Add("(x.FieldTemplateID = " + keyID + " AND (x.bitValue = " + useQueryValue + "))");
                                                        }
                                                        break;

                                                    // User and group IDs must be integers. They go into
                                                    // statementElements, so they come before the value
                                                    // filters when the elements are joined.
                                                    case "userid":
                                                    case "groupid":
                                                        if (!keyIsNumeric) break;
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        if (int.TryParse(useQueryValue, out int idValue))
                                                        {
                                                            statementElements.Add("(x.FieldTemplateID=" + keyID + " AND (x.NumericValue LIKE N'" + idValue + "'))");
                                                        }
                                                        break;

                                                    // The value is the chosen sub-template and the key's
                                                    // second part is the field template. For example,
                                                    // "logicaloperator_6_1=15" and
                                                    // "logicaloperator_6_2=18" give sOperators[6] = [15,
                                                    // 18]. Repeated sub-template IDs are kept once, and
                                                    // a non-numeric value is ignored.
                                                    case "logicaloperator":
                                                        useQueryValue = Request.QueryString[qStringKey];
                                                        int ftID;

                                                        if (int.TryParse(useQueryValue, out int fieldTemplateID) && int.TryParse(sParams[1], out ftID))
                                                        {
                                                            if (sOperators.ContainsKey(ftID))
                                                            {
                                                                List<int> lfts = new List<int>();
                                                                if (sOperators.TryGetValue(ftID, out lfts))
                                                                {
                                                                    if (!lfts.Contains(fieldTemplateID))
                                                                    {
                                                                        lfts.Add(fieldTemplateID);
                                                                        sOperators[ftID] = lfts;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sOperators.Add(ftID, new List<int> { fieldTemplateID });
                                                            }
                                                        }

                                                        break;

                                                    // The from and to keys share one case. Both partner
                                                    // values are read by their suffix whichever key
                                                    // triggered the case, and once ByNewsPublishDate is
                                                    // set, the second key of the pair is skipped.
                                                    case "bynewspubdatefrom":
                                                    case "bynewspubdateto":
                                                        if (!string.IsNullOrEmpty(filterCF.ByNewsPublishDate))
                                                            break;

                                                        var parsedFrom =
                                                            DateTimeHelper.GetValidatedValue(
                                                                HttpUtility.UrlDecode(Request.QueryString["bynewspubdatefrom_" + sParams[1]]));
                                                        var parsedTo =
                                                            DateTimeHelper.GetValidatedValue(
                                                                HttpUtility.UrlDecode(Request.QueryString["bynewspubdateto_" + sParams[1]]));

                                                        if (!parsedFrom.HasValue && !parsedTo.HasValue)
                                                            break;
                                                        // From after to is ignored. Equal dates widen to the
                                                        // whole day, from 00:00:00 to 23:59:59, before
                                                        // conversion. Different dates are used as given. A
                                                        // single date gives an open-ended bound. Every value
                                                        // is converted to UTC with the portal settings and
                                                        // daylight-saving hours.
                                                        if (parsedFrom.HasValue && parsedTo.HasValue)
                                                        {
                                                            if (parsedFrom.Value > parsedTo.Value)
                                                            {
                                                                break; //invalid input - ignore
                                                            }
                                                            else if (parsedFrom.Value == parsedTo.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFrom.Value.Year,
                                                                        parsedFrom.Value.Month, parsedFrom.Value.Day, 0, 0, 0),
                                                                        PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFrom.Value.Year,
                                                                        parsedFrom.Value.Month, parsedFrom.Value.Day, 23, 59, 59),
                                                                        PortalSettings, GetDaylightSavingHours());

                                                                // The invariant culture formats the date as
                                                                // "MM/dd/yyyy HH:mm:ss", which SQL Server reads the
                                                                // same way whatever the server culture is.
                                                                filterCF.ByNewsPublishDate =
                                                                    "[date]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [date]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                            else if (parsedFrom.Value < parsedTo.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedFrom.Value,
                                                                    PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedTo.Value,
                                                                    PortalSettings, GetDaylightSavingHours());
                                                                filterCF.ByNewsPublishDate =
                                                                    "[date]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [date]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                        }
                                                        else if (parsedFrom.HasValue)
                                                        {
                                                            var dateFromDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedFrom.Value,
                                                                PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsPublishDate =
                                                                "[date]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        else
                                                        {
                                                            var dateToDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedTo.Value,
                                                                PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsPublishDate =
                                                                "[date]<=CAST('" + dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        break;

                                                    // Date-added filters use the same pairing, day
                                                    // widening and UTC rules as the publish-date
                                                    // filters, and they write ByNewsDateAdded against
                                                    // the [DateAdded] column.
                                                    case "bynewsdateaddedfrom":
                                                    case "bynewsdateaddedto":
                                                        if (!string.IsNullOrEmpty(filterCF.ByNewsDateAdded))
                                                            break;

                                                        var parsedFromAdded =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["bynewsdateaddedfrom_" + sParams[1]]));
                                                        var parsedToAdded =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["bynewsdateaddedto_" + sParams[1]]));

                                                        if (!parsedFromAdded.HasValue && !parsedToAdded.HasValue)
                                                            break;
                                                        if (parsedFromAdded.HasValue && parsedToAdded.HasValue)
                                                        {
                                                            if (parsedFromAdded.Value > parsedToAdded.Value)
                                                            {
                                                                break; //invalid input - ignore
                                                            }
                                                            else if (parsedFromAdded.Value == parsedToAdded.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromAdded.Value.Year,
                                                                    parsedFromAdded.Value.Month, parsedFromAdded.Value.Day, 0, 0, 0),
                                                                    PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromAdded.Value.Year,
                                                                    parsedFromAdded.Value.Month, parsedFromAdded.Value.Day, 23, 59, 59),
                                                                    PortalSettings, GetDaylightSavingHours());

                                                                filterCF.ByNewsDateAdded =
                                                                    "[DateAdded]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [DateAdded]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                            else if (parsedFromAdded.Value < parsedToAdded.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedFromAdded.Value,
                                                                    PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedToAdded.Value,
                                                                    PortalSettings, GetDaylightSavingHours());
                                                                filterCF.ByNewsDateAdded =
                                                                    "[DateAdded]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [DateAdded]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                        }
                                                        else if (parsedFromAdded.HasValue)
                                                        {
                                                            var dateFromDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedFromAdded.Value,
                                                                PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsDateAdded =
                                                                "[DateAdded]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        else
                                                        {
                                                            var dateToDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedToAdded.Value,
                                                                PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsDateAdded =
                                                                "[DateAdded]<=CAST('" + dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        break;

                                                    // Expiry filters follow the same rules and write
                                                    // ByNewsExpireDate against the [expdate] column.
                                                    // Once set, the partner key is skipped.
                                                    case "bynewsexpiryfrom":
                                                    case "bynewsexpiryto":
                                                        if (!string.IsNullOrEmpty(filterCF.ByNewsExpireDate))
                                                            break;

                                                        var parsedFromExp =
                                                            DateTimeHelper.GetValidatedValue(
                                                                HttpUtility.UrlDecode(Request.QueryString["bynewsexpiryfrom_" + sParams[1]]));
                                                        var parsedToExp =
                                                            DateTimeHelper.GetValidatedValue(
                                                                HttpUtility.UrlDecode(Request.QueryString["bynewsexpiryto_" + sParams[1]]));

                                                        if (!parsedFromExp.HasValue && !parsedToExp.HasValue)
                                                            break;
                                                        if (parsedFromExp.HasValue && parsedToExp.HasValue)
                                                        {
                                                            if (parsedFromExp.Value > parsedToExp.Value)
                                                            {
                                                                break; //invalid input - ignore
                                                            }
                                                            else if (parsedFromExp.Value == parsedToExp.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromExp.Value.Year,
                                                                        parsedFromExp.Value.Month, parsedFromExp.Value.Day, 0, 0, 0), PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromExp.Value.Year,
                                                                        parsedFromExp.Value.Month, parsedFromExp.Value.Day, 23, 59, 59), PortalSettings, GetDaylightSavingHours());

                                                                filterCF.ByNewsExpireDate =
                                                                    "[expdate]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [expdate]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                            else if (parsedFromExp.Value < parsedToExp.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedFromExp.Value, PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedToExp.Value, PortalSettings, GetDaylightSavingHours());
                                                                filterCF.ByNewsExpireDate =
                                                                    "[expdate]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [expdate]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                        }
                                                        else if (parsedFromExp.HasValue)
                                                        {
                                                            var dateFromDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedFromExp.Value, PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsExpireDate =
                                                                "[expdate]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        else
                                                        {
                                                            var dateToDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedToExp.Value, PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsExpireDate =
                                                                "[expdate]<=CAST('" + dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        break;

                                                    // Last-modified filters follow the same rules and
                                                    // write ByNewsLastModified against the
                                                    // [LastModified] column.
                                                    case "bynewslastmodifiedfrom":
                                                    case "bynewslastmodifiedto":
                                                        if (!string.IsNullOrEmpty(filterCF.ByNewsLastModified))
                                                            break;

                                                        var parsedFromModified =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["bynewslastmodifiedfrom_" + sParams[1]]));
                                                        var parsedToModified =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["bynewslastmodifiedto_" + sParams[1]]));

                                                        if (!parsedFromModified.HasValue && !parsedToModified.HasValue)
                                                            break;
                                                        if (parsedFromModified.HasValue && parsedToModified.HasValue)
                                                        {
                                                            if (parsedFromModified.Value > parsedToModified.Value)
                                                            {
                                                                break; //invalid input - ignore
                                                            }
                                                            else if (parsedFromModified.Value == parsedToModified.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromModified.Value.Year,
                                                                        parsedFromModified.Value.Month, parsedFromModified.Value.Day, 0, 0, 0), PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromModified.Value.Year,
                                                                        parsedFromModified.Value.Month, parsedFromModified.Value.Day, 23, 59, 59), PortalSettings, GetDaylightSavingHours());

                                                                filterCF.ByNewsLastModified =
                                                                    "[LastModified]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [LastModified]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                            else if (parsedFromModified.Value < parsedToModified.Value)
                                                            {
                                                                var dateFromDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedFromModified.Value, PortalSettings, GetDaylightSavingHours());

                                                                var dateToDt =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedToModified.Value, PortalSettings, GetDaylightSavingHours());
                                                                filterCF.ByNewsLastModified =
                                                                    "[LastModified]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime) and [LastModified]<=CAST('" +
                                                                    dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                            }
                                                        }
                                                        else if (parsedFromModified.HasValue)
                                                        {
                                                            var dateFromDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedFromModified.Value, PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsLastModified =
                                                                "[LastModified]>=CAST('" + dateFromDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        else
                                                        {
                                                            var dateToDt =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedToModified.Value, PortalSettings, GetDaylightSavingHours());
                                                            filterCF.ByNewsLastModified =
                                                                "[LastModified]<=CAST('" + dateToDt.ToString(CultureInfo.InvariantCulture) + "' AS datetime)";
                                                        }
                                                        break;

                                                    case "borderfrom":
                                                    case "borderto":
                                                        // The event-start filter applies only when the
                                                        // search module searches events. It sets
                                                        // EventFromDateTime and EventToDateTime on the
                                                        // filter instead of building SQL text.
                                                        // ByEventStartDate stops the partner key from
                                                        // running it again.
                                                        if (filterCF.ByEventStartDate
                                                            || !settings.SearchEvents)
                                                            break;

                                                        var parsedFromEventStart =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["borderfrom_" + sParams[1]]));
                                                        var parsedToEventStart =
                                                            DateTimeHelper.GetValidatedValue(
                                                            HttpUtility.UrlDecode(Request.QueryString["borderto_" + sParams[1]]));

                                                        if (!parsedFromEventStart.HasValue && !parsedToEventStart.HasValue)
                                                            break;

                                                        if (parsedFromEventStart.HasValue && parsedToEventStart.HasValue)
                                                        {
                                                            if (parsedFromEventStart.Value > parsedToEventStart.Value)
                                                            {
                                                                break; //invalid input - ignore
                                                            }
                                                            else if (parsedFromEventStart.Value == parsedToEventStart.Value)
                                                            {
                                                                filterCF.EventFromDateTime =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromEventStart.Value.Year,
                                                                    parsedFromEventStart.Value.Month, parsedFromEventStart.Value.Day, 0, 0, 0), PortalSettings, GetDaylightSavingHours());

                                                                filterCF.EventToDateTime =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(new DateTime(parsedFromEventStart.Value.Year,
                                                                    parsedFromEventStart.Value.Month, parsedFromEventStart.Value.Day, 23, 59, 59), PortalSettings, GetDaylightSavingHours());
                                                            }
                                                            else if (parsedFromEventStart.Value < parsedToEventStart.Value)
                                                            {
                                                                filterCF.EventFromDateTime =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedFromEventStart.Value, PortalSettings, GetDaylightSavingHours());
                                                                filterCF.EventToDateTime =
                                                                    DateTimeHelper.ConvertDateTimeToUTC(parsedToEventStart.Value, PortalSettings, GetDaylightSavingHours());
                                                            }
                                                        }
                                                        else if (parsedFromEventStart.HasValue)
                                                        {
                                                            filterCF.EventFromDateTime =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedFromEventStart.Value, PortalSettings, GetDaylightSavingHours());
                                                        }
                                                        else
                                                        {
                                                            filterCF.EventToDateTime =
                                                                DateTimeHelper.ConvertDateTimeToUTC(parsedToEventStart.Value, PortalSettings, GetDaylightSavingHours());
                                                        }

                                                        // The flag is set only when at least one bound was
                                                        // assigned. After an ignored reversed range, the
                                                        // partner key tries again and is ignored in the same
                                                        // way.
                                                        if (filterCF.EventFromDateTime != null || filterCF.EventToDateTime != null)
                                                        {
                                                            filterCF.ByEventStartDate = true;
                                                        }

                                                        break;

                                                    // Quoted phrases and plain words are both collected
                                                    // into one search phrase. For example, the value
                                                    // "red car" blue (with quotes around red car) gives
                                                    // " red car blue".
                                                    case "tags": // Handle any tags and build the search criteria.

                                                        useQueryValue = HttpUtility.UrlDecode(Request.QueryString[qStringKey]);
                                                        if (string.IsNullOrEmpty(useQueryValue))
                                                            break;

                                                        string exclusionPhrase = string.Empty;
                                                        var hashTagSet = new List<string>();
                                                        string hashTagSingle = string.Empty;

                                                        // Each pass takes the text after the first quote. If
                                                        // a closing quote follows, the quoted text is cut
                                                        // out of the value and kept as a phrase when it is
                                                        // not blank. If no closing quote follows, every
                                                        // remaining quote is removed. The loop stops once no
                                                        // quote is left.
                                                        while (useQueryValue.Contains("\""))
                                                        { 
                                                            hashTagSingle = useQueryValue.Substring(useQueryValue.IndexOf("\"") + 1);
                                                            if (hashTagSingle.Contains("\""))
                                                            {
                                                                hashTagSingle = hashTagSingle.Substring(0, hashTagSingle.IndexOf("\""));
                                                                // Replace removes every copy of that quoted phrase,
                                                                // so a phrase written twice is kept only once.
                                                                useQueryValue = useQueryValue.Replace("\"" + hashTagSingle + "\"", "");
                                                        
                                                                hashTagSingle = hashTagSingle.Trim();
                                                                if (!string.IsNullOrEmpty(hashTagSingle))
                                                                {
                                                                    hashTagSet.Add(hashTagSingle.Trim());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                useQueryValue = useQueryValue.Replace("\"", "");
                                                            }
                                                        }

                                                        if (hashTagSet.Count > 0)
                                                        {
                                                            foreach (string tag in hashTagSet)
                                                            {
                                                                exclusionPhrase += " " + tag;
                                                            }
                                                        }

                                                        // What is left after the phrases are cut out is
                                                        // split on spaces, with empty entries dropped.
                                                        var textWithoutHashTags = useQueryValue.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                                        if (textWithoutHashTags.Length > 0)
                                                        {
                                                            foreach (var tag in textWithoutHashTags)
                                                            {
                                                                exclusionPhrase += " " + tag;
                                                            }
                                                        }

                                                        if (string.IsNullOrEmpty(exclusionPhrase))
                                                            break;

                                                        // The phrase replaces any earlier SearchFieldValue.
                                                        // A blank tags value leaves it unchanged.
                                                        filterCF.SearchFieldValue = exclusionPhrase;
                                                        break;

                                                    case "ordby":
                                                        useQueryValue = Request.QueryString[qStringKey];

                                                        // A numeric ordby value sets the result order by ID.
                                                        // A non-numeric value leaves the default order.
                                                        if (int.TryParse(useQueryValue, out int orderID))
                                                        {
                                                            filterCF.OrderByID = orderID;
                                                        }

                                                        break;

                                                    default:
                                                        break;
                                                }

                                                // One malformed range ends the loop at once, so keys
                                                // after it are not read.
                                                if (queryIsMalformed)
                                                {
                                                    break;
                                                }
                                            }

                                            // A malformed query shows a found count of 0 and runs
                                            // no search, leaving newsArticles as it was.
                                            if (queryIsMalformed)
                                            {
                                                litSearchInfo.Text = string.Format(
                                                    Localization.GetString("FoundArticles.Label", ControlResxFile),
                                                    0);
                                            }
                                            else
                                            {
                                                // The operator stored for each field template
                                                // decides how its sub-templates combine. With
                                                // condition 1, each sub-template becomes its own
                                                // element, joined later by the global AND or OR.
                                                // Otherwise they are ORed inside a single element.
                                                foreach (var item in sOperators)
                                                {
                                                    int condition = CustomFieldsDB.GetSearchLogicalOperator(item.Key);
                                                    if (condition == 1)
                                                    {
                                                        foreach (int id in item.Value)
                                                        {
                                                            statementElements.Add("(x.FieldTemplateID=" + item.Key + " AND x.StatementSubTemplateID = " + id + ")");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        string operatorQuery = "(x.FieldTemplateID=" + item.Key + " AND " + "(";

                                                        foreach (int id in item.Value)
                                                        {
                                                            operatorQuery += "(x.StatementSubTemplateID=" + id + ") OR ";
                                                        }

                                                        // Removes the trailing " OR " (four characters). For
                                                        // example, template 6 with sub-templates 15 and 18
                                                        // becomes "(x.FieldTemplateID=6 AND
                                                        // ((x.StatementSubTemplateID=15) OR
                                                        // (x.StatementSubTemplateID=18)))".
                                                        operatorQuery = operatorQuery.Remove((operatorQuery.Length - 4), 4);

                                                        operatorQuery += "))";

                                                        statementElements.Add(operatorQuery);
                                                    }
                                                }

                                                // The search settings choose OR or AND between
                                                // elements. A URL_OPERATOR_ADV_CF value equal to the
                                                // AND or OR constant overrides that choice, and any
                                                // other value is ignored.
                                                bool orSearchElements = settings.CFUseORBetweenElements;

                                                if (Request.QueryString[ViewLanraVexNews.URL_OPERATOR_ADV_CF] != null)
                                                {
                                                    if (
                                                        Request.QueryString[ViewLanraVexNews.URL_OPERATOR_ADV_CF] == ViewLanraVexNews.URL_OPERATOR_ADV_CF_AND
                                                        || Request.QueryString[ViewLanraVexNews.URL_OPERATOR_ADV_CF] == ViewLanraVexNews.URL_OPERATOR_ADV_CF_OR
                                                        )
                                                    {
                                                        if (Request.QueryString[ViewLanraVexNews.URL_OPERATOR_ADV_CF] == ViewLanraVexNews.URL_OPERATOR_ADV_CF_OR)
                                                        {
                                                            orSearchElements = true;
                                                        }
                                                        else
                                                        {
                                                            orSearchElements = false;
                                                        }
                                                    }
                                                }

                                                // Creation of the SQL for the custom fields search
                                                List<string> searchElements = new List<string>(statementElements);
                                                // Statement elements come first, then the value
                                                // filters, and that order fixes the order of the
                                                // SELECTs.
                                                searchElements.AddRange(querySearchElement);
                                                StringBuilder filterSQL = new StringBuilder();
                                                int rowCount = searchElements.Count;

                                                // Each element becomes one "SELECT
                                                // DISTINCT(x.ArticleID)" over the custom-fields
                                                // view, optionally limited to the chosen template.
                                                // The SELECTs are joined with UNION in OR mode and
                                                // INTERSECT in AND mode. For example, elements A and
                                                // B in AND mode return only articles that match
                                                // both.
                                                if (rowCount > 0)
                                                {
                                                    filterSQL.Append("SELECT DISTINCT(x.ArticleID) ");

                                                    for (int i = 0; i < rowCount; i++)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            filterSQL.AppendLine("FROM [" + ownerAndQualifier + "_LanraVexNews_vw_Custom_Fields_Select_Data] x");
                                                            filterSQL.AppendLine("WHERE PortalID = " + searchCFDB.PortalID +
                                                                    (settings.SearchOnlySelectedCFGroup ? " and x.FieldTemplateID = " + searchCFDB.QueryStringLoadFieldsTemplateID : "")
                                                                    + " and " + searchElements[i] + " ");
                                                        }
                                                        else
                                                        {
                                                            if (orSearchElements)
                                                            {
                                                                filterSQL.AppendLine(" UNION ");
                                                            }
                                                            else
                                                            {
                                                                filterSQL.AppendLine(" INTERSECT ");
                                                            }
                                                            filterSQL.AppendLine("SELECT DISTINCT(x.ArticleID) ");
                                                            filterSQL.AppendLine("FROM [" + ownerAndQualifier + "_LanraVexNews_vw_Custom_Fields_Select_Data] x");
                                                            filterSQL.AppendLine("WHERE PortalID = " + searchCFDB.PortalID +
                                                                (settings.SearchOnlySelectedCFGroup ? " and x.FieldTemplateID = " + searchCFDB.QueryStringLoadFieldsTemplateID : "")
                                                                + " and " + searchElements[i] + " ");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With no elements, the query selects every article
                                                    // ID in the view, limited to the chosen template
                                                    // only when SearchOnlySelectedCFGroup is set.
                                                    filterSQL.Append("SELECT DISTINCT(x.ArticleID) FROM [" + ownerAndQualifier + "_LanraVexNews_vw_Custom_Fields_Select_Data] x "
                                                        + "WHERE PortalID = " + searchCFDB.PortalID
                                                        + (settings.SearchOnlySelectedCFGroup ? " and x.FieldTemplateID = " + searchCFDB.QueryStringLoadFieldsTemplateID : ""));
                                                }

                                                // The search options carry the generated SQL, the
                                                // paging range, the current locale and the
                                                // daylight-saving setting into SearchNewsContent.
                                                searchCFDB.PortalID = PortalId;
                                                searchCFDB.ArticlesQuery = filterSQL.ToString();
                                                searchCFDB.ItemsFrom = listRange.ItemsFrom;
                                                searchCFDB.ItemsTo = listRange.ItemsTo;
                                                searchCFDB.NumberOfItemsToList = listRange.NumberOfItemsToList;
                                                searchCFDB.LocaleCode = GetCurrentLocale();
                                                searchCFDB.DaylightSavingTime = GetPortalSettings().DaylightSavingTime;
                                                // OR between the SQL and the free-text value applies
                                                // only in OR mode and only when a full-text value
                                                // exists. ArticlesQuery is never empty by this
                                                // point.
                                                searchCFDB.IsOrBetweenElements = orSearchElements && !string.IsNullOrEmpty(searchCFDB.ArticlesQuery) && !string.IsNullOrEmpty(filterCF.SearchFieldValue);

                                                if (secondaryFilterId > 0) searchCFDB.DNNUserID = secondaryFilterId;
                                                if (currentPageIndex > 0) searchCFDB.DNNGroupID = currentPageIndex;

                                                newsArticles = new NewsDataController(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime).SearchNewsContent(PortalId, GetModuleSettings(), GetPermissions()
                                                    , settings, filterCF, searchCFDB);
                                                // The found count shows the total for paging
                                                // reported by the search.
                                                litSearchInfo.Text = string.Format(
                                                    Localization.GetString("FoundArticles.Label", ControlResxFile),
                                                    newsArticles.AllItemsCountForPageing);
                                            }
                                            #endregion
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                        else
                        {
                            // With no filter selected, the module's default list is loaded for the
                            // current page and range.
                            LoadArticleList(listRange.PagingIndex, listRange.ItemsFrom, listRange.ItemsTo);

                            // The page number is added to the title only when this module is the
                            // one being paged. The format is the same as in the filter branches.
                            if (GetPortalSettings().IncludePageNumberInPageTitle && !string.IsNullOrEmpty(DefaultPage.Title)
                                && !string.IsNullOrEmpty(Request.QueryString["Pageno"])
                                && !string.IsNullOrEmpty(Request.QueryString["PageModuleIDQS"])
                                && Request.QueryString["PageModuleIDQS"] == ModuleId.ToString())
                            {
                                DefaultPage.Title = DefaultPage.Title + " " +
                                    GetPortalSettings().TitleItemSeparator + " " +
                                    string.Format(Localization.GetString("PageNoInTitle.Text", MainControlResxFile), Request.QueryString["Pageno"]);
                            }
                        }

                        #region Check for missing articles
                        // This check runs only for lists. It marks that the list has items and
                        // caps the paging total at listRange.TotalNumberOfItems. For example, a
                        // total of 120 with a cap of 50 pages as 50 items.
                        if (!isArticleMode && newsArticles != null)
                        {
                            if (newsArticles.AllItemsCountForPageing > 0)
                            {
                                SetListHasItems(true);
                            }

                            if (newsArticles.AllItemsCountForPageing > listRange.TotalNumberOfItems)
                            {
                                newsArticles.AllItemsCountForPageing = listRange.TotalNumberOfItems;
                            }

                            // OpenFirstArticle turns a freshly fetched, non-empty list into
                            // article mode on its first entry with page size 1. A list restored
                            // from cache is never opened this way.
                            if (!GetListFromCache() && GetModuleSettings().OpenFirstArticle && newsArticles.listArticle.Count > 0)
                            {
                                isArticleMode = true;
                                SetPageSize(1);
                                publicOpenArticleID = newsArticles.listArticle[0].ArticleID;
                                publicRecurringID = newsArticles.listArticle[0].RecurringID;
                            }
                        }
                        #endregion

                        if (!isArticleMode && newsArticles != null)
                        {
                            // get unique articles and create the social sharing object for each
                            List<int> articleIDs = newsArticles.listArticle.Select(x => x.ArticleID).Distinct().ToList();
                            foreach (int id in articleIDs)
                            {
                                if (!sharingInfoByArticle.ContainsKey(id))
                                {
                                    sharingInfoByArticle.Add(id, new SharingInfo(id, Request.ApplicationPath));
                                }
                            }
                        }
                    }

                    // The article is loaded only in article mode when nothing has marked it as
                    // loaded. CheckIntPKSql revalidates publicOpenArticleID and writes the result
                    // back into it. The registration fields are built only for an event article.
                    if (isArticleMode && !isArticleLoaded && StringHelpers.CheckIntPKSql(publicOpenArticleID, out publicOpenArticleID) 
                        && EnsureArticleLoaded(publicOpenArticleID, publicRecurringID) && GetCurrentArticle().EventArticle)
                    {
                        // Registration fields exist only for events that have a registration
                        // custom-field template.
                        if (GetCurrentArticle().EventInfo.RegistrationCFtemplateID.HasValue) // event article
                        {
                            bool allowRegistration = false;

                            // An article with its own permissions decides registration through
                            // PermissionsDB for this user. Otherwise the module-level
                            // EventRegistration permission decides.
                            if (GetCurrentArticle().HasPermissions)
                            {
                                if (PermissionsDB.HasRegistrationPermissionsByArtilcePermissions(PortalId, GetCurrentArticle().ArticleID, UserId))
                                {
                                    allowRegistration = true;
                                }
                            }
                            else if (GetPermissions().EventRegistration)
                            {
                                allowRegistration = true;
                            }

                            if (allowRegistration)
                            {
                                // The registration form is built from the event's template. The
                                // false flag is passed through unchanged to BuildCustomFields.
                                BuildCustomFields(GetCurrentArticle().EventInfo.RegistrationCFtemplateID.Value, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escaped the inner handlers is logged with the current user
                // and portal, and the page then renders with whatever state was set before it.
                DataAccess.LogException(ex, "View Page Exception", UserId, PortalSettings);
            }
        }

        /// <summary>
        /// Escapes a term for a LIKE pattern that uses backslash as its ESCAPE character.
        /// Backslashes are doubled first, so the backslashes added for "_" and "%" are not doubled
        /// again. "[" becomes "[[]", which matches a literal bracket, and single quotes are doubled
        /// for the SQL literal. For example, "50%_off" becomes "50\%\_off", and "O'Neil" becomes
        /// "O''Neil".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            return value.Replace("\\", @"\\").Replace("_", @"\_").Replace("%", @"\%")
                .Replace("[", "[[]").Replace("'", "''");
        }
        #region Initializations

        #region Private Classes

        #endregion
        #endregion
    }
}

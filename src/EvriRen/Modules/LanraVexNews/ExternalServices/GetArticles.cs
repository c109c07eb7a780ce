using System;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.ListHelpers;

namespace EvriRen.Modules.LanraVexNews.ExternalServices
{
    /// <summary>
    /// The "load more" / infinite-scroll service of an article list (ExternalServices/GetArticles.ashx): for the page's
    /// query string plus tabId, moduleId and start (1-based), answers {html, more}: the module's next page of list items
    /// rendered by the list's ArticleList and theme, and whether items follow it. The list is the view's default list
    /// (LoadArticleList, or the module's FilterByArticleIDs).
    /// </summary>
    public class GetArticles : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            PortalSettings portalSettings = PortalSettings.Current;
            UserInfo user = UserController.GetCurrentUserInfo();
            int moduleId;
            int start;
            StringBuilder html = new StringBuilder();
            bool more = false;
            if (portalSettings.ActiveTab != null && int.TryParse(request.QueryString["moduleId"], out moduleId) && int.TryParse(request.QueryString["start"], out start))
            {
                Thread.CurrentThread.CurrentCulture = Localization.GetPageLocale(portalSettings);
                SettingsController controller = new SettingsController();
                SettingsController.NewsPortalSettings newsPortalSettings = controller.GetPortalSettings(portalSettings.PortalId);
                SettingsController.NewsSettings settings = controller.GetModuleSettings(newsPortalSettings, moduleId);
                PermissionsController.Permissions permissions = new PermissionsController().GetPermissions(portalSettings, user, settings);
                int count = new CalculateListArticlesFromTo(moduleId, request.QueryString, settings).NumberOfItemsToList;
                int userId = 0;
                int groupId = 0;
                string socialQueryString = settings.IsSocialInstance ? CommonView.GetSocialQueryString(request, out userId, out groupId) : null;

                NewsDataController data = new NewsDataController(portalSettings, user, newsPortalSettings.DaylightSavingTime);
                NewsDataController.NewsArticles articles;
                if (settings.FilterByArticleID)
                    articles = data.NewsArticlesForDisplayListFilterByArticleIDs(portalSettings.PortalId, settings, permissions, start, start + count - 1);
                else if (settings.ShowArticles && !settings.ShowOnlyEvents)
                    articles = data.DisplayListOnlyArticles(portalSettings.PortalId, settings, permissions, start, start + count - 1, userId, groupId);
                else if (!settings.ShowArticles && settings.ShowOnlyEvents)
                    articles = data.DisplayListOnlyEvents(portalSettings.PortalId, settings, permissions, start, start + count - 1, userId, groupId);
                else
                    articles = data.DisplayListAllContent(portalSettings.PortalId, settings, permissions, start, start + count - 1, userId, groupId);

                // as the view's CreateArticleList, in the module's folder (the parent of this one)
                string controlPath = VirtualPathUtility.Combine(request.FilePath, "../");
                Func<int, string> resx = id => LocalizationHelper.GetResxFile(controlPath + "App_LocalResources/" + StringTable.StringLookup.Get(id), settings.CustomResxFolder);
                string template = FileHelper.ReadFile(context.Server.MapPath(controlPath + "Templates/" + settings.TemplatesFolder + "/" + settings.ArticleListTheme));
                ArticleList articleList = new ArticleList(request, portalSettings, user, newsPortalSettings, settings, permissions, new UrlMeta(portalSettings.ActiveTab.TabID, moduleId),
                    new RequestControlMeta(settings.ArticleDisplayControl != "0" ? NewsControlType.ArchiveControl : NewsControlType.NormalView, portalSettings.ActiveTab.TabID, moduleId, settings.ShowAllCategories),
                    settings.TokenAnalizerOptions(), GetEventFilter(settings), controlPath, articles.listArticle.Count, request.QueryString["localeCode"], socialQueryString,
                    resx(510), resx(608), resx(448), resx(656), false, template);
                for (int index = 0; index < articles.listArticle.Count; index++)
                {
                    html.Append(articleList.GetHTMLDisplayListBySettings(articles.listArticle[index], index, user, request.QueryString["pageTitle"], portalSettings, true));
                }
                more = start - 1 + articles.listArticle.Count < articles.AllItemsCountForPageing;
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(new JavaScriptSerializer().Serialize(new { html = html.ToString(), more = more }));
        }

        /// <summary>The list's filter fragment of the article links, as the view's GetEventFilter.</summary>
        private static string GetEventFilter(SettingsController.NewsSettings settings)
        {
            bool limit = settings.PastEventsLimit == StringHelpers.StringHelpers.OPTION_LIMIT_EVENTS_BY_DATE;
            if (settings.ShowArticles && settings.ShowOnlyEvents)
                return limit ? StringTable.StringLookup.Get(9782) + settings.PastEventsLimitDays : string.Empty;
            if (settings.ShowOnlyEvents)
                return limit ? StringTable.StringLookup.Get(9796) + settings.PastEventsLimitDays : StringTable.StringLookup.Get(9820);
            return StringTable.StringLookup.Get(9834);
        }
    }
}

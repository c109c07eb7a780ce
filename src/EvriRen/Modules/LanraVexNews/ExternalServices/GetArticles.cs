using System.IO;
using System.Web;
using System.Web.Script.Serialization;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.ExternalServices
{
    /// <summary>
    /// The "load more" / infinite-scroll service of an article list (ExternalServices/GetArticles.ashx): for the page's
    /// query string plus tabId, moduleId and start (1-based), answers {html, more}: the module's list from that start,
    /// and whether items follow it. The host page runs the module's view for the same query string, so the list is the
    /// one Page_Init chooses for it (filters, search, visibility, order), on the page CalculateListArticlesFromTo gives
    /// the start, rendered by the list's ArticleList and theme (or taken from the list cache as a page view would).
    /// The answer's button is the view's load-more button for the items that follow, whose text counts them.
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
            int moduleId;
            int start;
            ViewLanraVexNews view = null;
            if (PortalSettings.Current.ActiveTab != null && int.TryParse(request.QueryString["moduleId"], out moduleId) && int.TryParse(request.QueryString["start"], out start))
            {
                context.Server.Execute("~/Default.aspx" + request.Url.Query, TextWriter.Null);
                view = context.Items[ViewLanraVexNews.ContextItemsKey + moduleId] as ViewLanraVexNews;
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(new JavaScriptSerializer().Serialize(new { html = view == null ? string.Empty : view.ListHtml, more = view != null && view.ListHasMore, button = view == null ? string.Empty : view.ListMoreMarkup }));
        }
    }
}

using System.Web;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews.Events
{
    /// <summary>
    /// ExternalServices/EventRegistrationHandler.ashx: stores the signed-in user's RSVP answer (form field "status": 1, 0
    /// or 2) for the event date of the query string (mid, ArticleID[, RecurringID]) and answers it as JSON
    /// {"status":n}; 403 when the user may not sign up.
    /// </summary>
    public class EventRegistrationHandler : IHttpHandler
    {
        /// <summary>
        /// One instance can serve many requests because the handler keeps no per-request state in
        /// fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            UserInfo user = UserController.GetCurrentUserInfo();
            int moduleId, articleId, recurringId;
            short status;
            // A missing or unparsable id leaves 0. A missing RecurringID becomes null, meaning the
            // article's default date.
            int.TryParse(request.QueryString["mid"], out moduleId);
            int.TryParse(request.QueryString["ArticleID"], out articleId);
            int? date = int.TryParse(request.QueryString["RecurringID"], out recurringId) ? recurringId : (int?)null;
            EventSignUpViewData data = EventsDataDB.HasEventSignUpViewPermission(new EventSignUpParameters
            {
                News_ModuleID = moduleId, PortalID = user.PortalID, UserID = user.UserID, ArticleID = articleId, RecurringID = date,
                IsAdminOrSuperUser = user.IsSuperUser || user.IsInRole(PortalSettings.Current.AdministratorRoleName)
            });
            // Only 0, 1 and 2 are accepted. A user who is not signed in never gets
            // HasRegistrationRights, so that user also gets 403.
            if (!short.TryParse(request.Form["status"], out status) || status < 0 || status > 2 || !data.IsRegistrationEnabled || !data.HasRegistrationRights)
            {
                context.Response.StatusCode = 403;
                return;
            }
            EventsDataDB.SetEventRegisteredUserStatus(articleId, date, user.UserID, status);
            context.Response.ContentType = "application/json";
            // status is a number, so the JSON needs no escaping.
            context.Response.Write("{\"status\":" + status + "}");
        }
    }
}

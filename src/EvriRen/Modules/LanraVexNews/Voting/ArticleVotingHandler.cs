/*
 * Records a 1 to 5 vote posted for an article and answers with its vote count and average as JSON.
 * The request is validated (400), then module settings and the article lookup are checked (404),
 * then session and per-user checks decide whether a row is inserted. The totals are read after any
 * insert, so a counted vote is included.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Voting
{
    /// <summary>
    /// ArticleVoting.ashx (posted by js/newsarticlevotingmodule.js: portalID, moduleID, articleID, rate 1..5): stores the
    /// vote on a visible article of a module with EnableArticleVoting, one per user and one per session (as the comment
    /// votes), and answers the article's rating as JSON {"rating":"4.5","votes":2,"counted":true}.
    /// </summary>
    public class ArticleVotingHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// No instance state is kept, so one instance can serve every request.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            int portalId, moduleId, articleId, rate;
            HttpRequest request = context.Request;
            // A non-POST request, a missing or non-integer field, or a rate outside 1..5 ends with
            // 400 and no body.
            if (request.HttpMethod != "POST" || !int.TryParse(request.Form["portalID"], out portalId) || !int.TryParse(request.Form["moduleID"], out moduleId)
                || !int.TryParse(request.Form["articleID"], out articleId) || !int.TryParse(request.Form["rate"], out rate) || rate < 1 || rate > 5)
            {
                context.Response.StatusCode = 400;
                return;
            }
            UserInfo user = UserController.GetCurrentUserInfo();
            SettingsController settingsController = new SettingsController();
            SettingsController.NewsSettings settings = settingsController.GetModuleSettings(settingsController.GetPortalSettings(portalId), moduleId);
            // 404 when voting is off for the module, or when no article comes back for these
            // settings and an empty Permissions object.
            if (!settings.EnableArticleVoting || new NewsDataController(DotNetNuke.Entities.Portals.PortalSettings.Current, user, false).GetArticle(portalId, settings, new PermissionsController.Permissions(), articleId, null) == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            string sessionKey = "LanraVexNewsArticleVote" + articleId;
            // Counts only if this session has not voted on the article and the user is anonymous
            // (UserID -1) or has no row yet; anonymous visitors are limited by the session alone.
            bool counted = context.Session[sessionKey] == null && (user.UserID == -1
                || Convert.ToInt64(DataConnection.ExecuteScalar("SELECT COUNT(*) FROM [LanraVexNews_ArticleVotes] WHERE [ArticleID] = @ArticleID AND [UserID] = @UserID", "@ArticleID", articleId, "@UserID", user.UserID)) == 0);
            if (counted)
            {
                context.Session[sessionKey] = "True";
                // Anonymous votes are stored with a NULL UserID instead of -1.
                DataConnection.ExecuteNonQuery("INSERT INTO [LanraVexNews_ArticleVotes] ([ArticleID], [UserID], [Rate]) VALUES (@ArticleID, @UserID, @Rate)",
                    "@ArticleID", articleId, "@UserID", user.UserID == -1 ? (object)null : user.UserID, "@Rate", rate);
            }
            context.Response.ContentType = "application/json";
            // Written even for an uncounted vote, with "counted":false, so the client always gets
            // the totals.
            context.Response.Write(ReplaceRatingTokens("{\"rating\":\"[RATING]\",\"votes\":[VOTES],\"counted\":" + (counted ? "true" : "false") + "}", articleId));
        }

        /// <summary>Replaces [RATING] (the average vote, "0.0" without votes) and [VOTES] (their number) of the article.</summary>
        public static string ReplaceRatingTokens(string html, int articleId)
        {
            // An aggregate without GROUP BY returns one row even with no votes, so Rows[0] exists;
            // COALESCE turns the missing average into 0, written as "0.0".
            DataRow rating = DataConnection.ExecuteTable("SELECT COUNT(*) AS [Votes], COALESCE(AVG([Rate]), 0) AS [Rating] FROM [LanraVexNews_ArticleVotes] WHERE [ArticleID] = @ArticleID", "@ArticleID", articleId).Rows[0];
            return html.Replace("[RATING]", Convert.ToDouble(rating["Rating"]).ToString("0.0", CultureInfo.InvariantCulture)).Replace("[VOTES]", rating["Votes"].ToString());
        }
    }
}

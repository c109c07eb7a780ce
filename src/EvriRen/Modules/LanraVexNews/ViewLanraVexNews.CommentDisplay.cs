/*
 * Renders one comment by filling placeholder tokens in the module's comment item template, and
 * supplies helpers that assemble markup from looked-up string fragments, map module settings or
 * display types to filter clauses, and read query-string values. DisplayComments receives
 * data-bound values as plain objects and converts each one where it is used, so callers must pass
 * values convertible to int, DateTime and bool. The filter helpers all end in BuildFilterClause.
 * The query-string readers fall back to a default whenever a parameter is absent or does not
 * parse.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using System.ComponentModel;
using System.Web.Security;
using System.Linq;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using EvriRen.Modules.LanraVexNews.Library.Core;
using System.Text;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using DotNetNuke.Entities.Profile;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Works on an HTML-decoded copy of the template and replaces one token group at a time.
        /// Groups whose tokens are not in the template are skipped, so a template with no tokens
        /// comes back only decoded. A null or empty template returns an empty string before any
        /// argument is converted.
        /// </summary>
        protected string DisplayComments(object objCommentID, object objEmail, object ArticleID, object UserID, object AnonymName, object Comment, object DateAdded, object GoodVotes, object BadVotes, object Approved, object CommentersEmail, object PortalID, object IsDeleted)
        {
            if(string.IsNullOrEmpty(GetCommentItemTemplate()))
                 return string.Empty;

            string output = HttpUtility.HtmlDecode(GetCommentItemTemplate());

            // Name and email are chosen once and shared by all three user tokens.
            if (output.Contains("[USER]") || output.Contains("[USER_EMAIL]") || output.Contains("[USER_URL]"))
            {
                string UserName = "";
                string UserEmail = "";

                // A UserID of -1 means no registered user, so the stored anonymous name and
                // commenter email are used instead.
                if (Convert.ToInt32(UserID) != -1)
                {
                    // Any exception from the conversion or the user lookup is swallowed, and the
                    // anonymous fields are used just as when no user is found.
                    try
                    {
                        UserInfo user = LoadUser(Convert.ToInt32(PortalID), Convert.ToInt32(UserID));
                        if (user != null)
                        {
                            UserName = user.DisplayName;
                            UserEmail = user.Email;
                        }
                        else
                        {
                            UserName = AnonymName.ToString();
                            UserEmail = CommentersEmail.ToString();
                        }
                    }
                    catch
                    {
                        UserName = AnonymName.ToString();
                        UserEmail = CommentersEmail.ToString();
                    }
                }
                else
                {
                    UserName = AnonymName.ToString();
                    UserEmail = CommentersEmail.ToString();
                }
                // Names and emails are encoded so that markup stored in them displays as text.
                // [USER_URL] is built from UserID even when it is -1.
                output = output.Replace("[USER]", EncodeText(UserName));
                output = output.Replace("[USER_EMAIL]", EncodeText(UserEmail));
                output = output.Replace("[USER_URL]", DotNetNuke.Common.Globals.UserProfileURL(Convert.ToInt32(UserID)));
            }

            if (output.Contains("[DATE]"))
            {
                // DateAdded is treated as UTC and shifted by the portal settings and the
                // daylight-saving hours. [DATE] becomes the short date, a space, and the short
                // time, in the current culture's formats.
                DateTime commentDate = DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(DateAdded), PortalSettings, GetDisplayDaylightSavingHours());
                output = output.Replace("[DATE]", commentDate.ToShortDateString() + " " + commentDate.ToShortTimeString());
            }

            // Handles the [DATE:...] token form through the helper, which is called whether or not
            // such a token is present. The time conversion is repeated here rather than shared
            // with the [DATE] branch.
            StringHelpers.ReplaceTokenWithDateFormat("[DATE:", "]", ref output, DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(DateAdded), PortalSettings, GetDisplayDaylightSavingHours()));


            if (output.Contains("[TEXT]"))
            {
                string commentHtml = string.Empty;
                // A deleted comment shows the localized delete text in place of its body, so the
                // stored text is never written out.
                if (Convert.ToBoolean(IsDeleted))
                {
                    commentHtml = Localization.GetString("lblCommentDelete", CommentsResxFile);
                }
                else
                {
                    // Encoding comes before the line-break replacements, so the break tags
                    // inserted afterwards are not escaped.
                    commentHtml = "<p>" + EncodeText(Comment.ToString()) + "</p>";
                    commentHtml = commentHtml.Replace(Environment.NewLine, "</br>");
                    // Breaks that Environment.NewLine did not match are replaced one character at
                    // a time. By the final replacement no "\r\n" pair is left. For example, "a\nb"
                    // becomes "a</br>b" here whenever NewLine is "\r\n".
                    commentHtml = commentHtml.Replace("\r", "</br>").Replace("\n", "</br>").Replace("\r\n", "</br>");

                }

                output = output.Replace("[TEXT]", commentHtml);
            }
            // The two avatar tokens are alternatives. If a template holds both, only
            // [IMAGE:LESSTHAN70] is replaced. Under this token, commenters without a user account
            // always get the hashed-email image, whatever provider is set.
            if (output.Contains("[IMAGE:LESSTHAN70]"))
            {
                    if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsAvatarProvider == "1" || Convert.ToInt32(UserID) == -1)
                    {
                        // Gravatar keys images by a lowercase hex MD5 of the trimmed, lowercased
                        // email. The hash uses objEmail, not CommentersEmail.
                        string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(objEmail.ToString().Trim().ToLower(), "MD5").Trim().ToLower();
                        output = output.Replace("[IMAGE:LESSTHAN70]", "<img src=\"" + string.Format("http://www.gravatar.com/avatar/{0}?s=52", hash) + "\" title=\"" + "\" alt=\"" + "\" class=\"GravatarImage\"  />");
                    }
                    else
                    {
                        // Uses the page's own PortalId rather than the PortalID argument. The
                        // image is requested at 52 by 52.
                        output = output.Replace("[IMAGE:LESSTHAN70]", "<img src=\"" + ProfilePictureHandler.GetProfilePictureHandler() + "?w=52&h=52&portalid=" + this.PortalId.ToString() + "&userid=" + UserID.ToString() + "\" title=\"" + "\" alt=\"" + "\" class=\"GravatarImage\"  />");
                    }
                    
                
            }
            else if (output.Contains("[IMG:LESSTHAN70]"))
            {
                // Unlike the other token, when the provider is not "1", anonymous commenters get
                // the static NoAvatar image under the control path instead of a hashed-email
                // image.
                if (((SettingsController.NewsSettings)GetModuleSettings()).CommentsAvatarProvider == "1")
                {
                    string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(objEmail.ToString().Trim().ToLower(), "MD5").Trim().ToLower();
                    output = output.Replace("[IMG:LESSTHAN70]", "<img src=\"" + string.Format("http://www.gravatar.com/avatar/{0}?s=52", hash) + "\" title=\"" + "\" alt=\"" + "\" class=\"GravatarImage\"  />");
                }
                else if (Convert.ToInt32(UserID) == -1)
                {
                    output = output.Replace("[IMG:LESSTHAN70]", "<img src=\"" + this._ControlPath + "/Images/NoAvatar.png\" title=\"" + "\" alt=\"" + "\" class=\"GravatarImage\"  />");
                }
                else
                {
                output = output.Replace("[IMG:LESSTHAN70]", "<img src=\"" + ProfilePictureHandler.GetProfilePictureHandler() + "?w=52&h=52&portalid=" + this.PortalId.ToString() + "&userid=" + UserID.ToString() + "\" title=\"" + "\" alt=\"" + "\" class=\"GravatarImage\"  />");
                }
                
            }
            return output;
        }

        /// <summary>
        /// Decoding first keeps already-encoded text from being encoded twice: "&amp;amp;" decodes
        /// to "&amp;" and re-encodes to "&amp;amp;", not "&amp;amp;amp;".
        /// </summary>
        private static string EncodeText(string value)
        {
            return HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(value));
        }

        /// <summary>
        /// Returns the reply level as text, so level 2 gives "2". Top-level comments, and every
        /// comment when threaded display is off, get an empty string.
        /// </summary>
        protected string NestedCommentClass(object objReplayLevel)
        {
            if (((SettingsController.NewsSettings)GetModuleSettings()).ShowThreadedComments && Convert.ToInt32(objReplayLevel) > 0)
                return objReplayLevel.ToString();
            return string.Empty;
        }

        #region Methods

        /// <summary>
        /// A null result is handled by DisplayComments, which then falls back to the anonymous
        /// fields.
        /// </summary>
        private UserInfo LoadUser(int portalID, int userID)
        {
            return new UserController().GetUser(portalID, userID);
        }

        private string BuildFacebookCommentsHtml(string appId, string url, string numberOfPosts, string colorScheme)
        {
            // The culture name loses its hyphens, so "en-US" becomes "enUS". The name is checked
            // by substring containment against a looked-up list, and "enUS" is used when it is not
            // found.
            string currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Name.Replace("-", "");

            if (!StringTable.StringLookup.Get(5426).Contains(currentCulture))
                currentCulture = "enUS";


            // Fixed fragments are appended in order, with the culture, appId, url, post count and
            // color scheme spliced in as given. An empty or null numberOfPosts is replaced by a
            // looked-up default.
            StringBuilder sb = new StringBuilder();

            sb.Append(StringTable.StringLookup.Get(6368));
            sb.Append(StringTable.StringLookup.Get(6420));
            sb.Append(StringTable.StringLookup.Get(6528));
            sb.Append(StringTable.StringLookup.Get(6620));
            sb.Append(StringTable.StringLookup.Get(6692));
            sb.Append(StringTable.StringLookup.Get(6770) + currentCulture + StringTable.StringLookup.Get(6842) + appId + StringTable.StringLookup.Get(6890));
            sb.Append(StringTable.StringLookup.Get(6898));
            sb.Append(StringTable.StringLookup.Get(6978));
            sb.Append(StringTable.StringLookup.Get(7064));
            sb.Append(StringTable.StringLookup.Get(7136));
            sb.Append(StringTable.StringLookup.Get(7158) + appId + StringTable.StringLookup.Get(7178));
            sb.Append(StringTable.StringLookup.Get(7292));
            sb.Append(StringTable.StringLookup.Get(7304));
            sb.Append(StringTable.StringLookup.Get(7326) + url + StringTable.StringLookup.Get(7402) + (string.IsNullOrEmpty(numberOfPosts) ? StringTable.StringLookup.Get(7442) : numberOfPosts) + StringTable.StringLookup.Get(7448) + colorScheme + StringTable.StringLookup.Get(7492));

            return sb.ToString();
        }

        /// <summary>
        /// Surrounds content with an opening and a closing fragment. Content is inserted unchanged.
        /// </summary>
        private string WrapContent(string content)
        {
            return StringTable.StringLookup.Get(7512) + content + StringTable.StringLookup.Get(7564);
        }

        /// <summary>
        /// Appends the same culture check and the same first seven fragments as
        /// BuildFacebookCommentsHtml, then a different closing fragment. A change to that shared
        /// prefix has to be made in both methods.
        /// </summary>
        private string BuildFacebookCountScript(string appId)
        {
            string currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture.Name.Replace("-", "");

            if (!StringTable.StringLookup.Get(5426).Contains(currentCulture))
                currentCulture = "enUS";

            StringBuilder sb = new StringBuilder();

            sb.Append(StringTable.StringLookup.Get(6368));
            sb.Append(StringTable.StringLookup.Get(6420));
            sb.Append(StringTable.StringLookup.Get(6528));
            sb.Append(StringTable.StringLookup.Get(6620));
            sb.Append(StringTable.StringLookup.Get(6692));
            sb.Append(StringTable.StringLookup.Get(6770) + currentCulture + StringTable.StringLookup.Get(6842) + appId + StringTable.StringLookup.Get(6890));
            sb.Append(StringTable.StringLookup.Get(6898));
            sb.Append(StringTable.StringLookup.Get(7614));
            return sb.ToString();
        }

        /// <summary>
        /// Shortname, identifier and url are inserted verbatim without encoding. Developer is
        /// written with ToString.
        /// </summary>
        private string BuildDisqusCommentsHtml(string identifier, string shortname, string url, int developer, string link, string userName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(StringTable.StringLookup.Get(7718));
            sb.Append(StringTable.StringLookup.Get(7782));
            sb.Append(StringTable.StringLookup.Get(7848) + shortname + StringTable.StringLookup.Get(7900));
            sb.Append(StringTable.StringLookup.Get(7908) + identifier + StringTable.StringLookup.Get(7900));
            sb.Append(StringTable.StringLookup.Get(7962) + url + StringTable.StringLookup.Get(7900));
            sb.Append(StringTable.StringLookup.Get(8002) + developer.ToString() + StringTable.StringLookup.Get(3418));
            sb.Append(StringTable.StringLookup.Get(8052));
            sb.Append(StringTable.StringLookup.Get(8082));
            sb.Append(StringTable.StringLookup.Get(8268));
            sb.Append(StringTable.StringLookup.Get(8390));
            sb.Append(StringTable.StringLookup.Get(8602));
            sb.Append(StringTable.StringLookup.Get(7304));
            sb.Append(StringTable.StringLookup.Get(8616));
            sb.Append(StringTable.StringLookup.Get(8872));

            return sb.ToString();
        }

        /// <summary>
        /// Begins with the same shortname fragment as BuildDisqusCommentsHtml, then appends its own
        /// fixed sequence.
        /// </summary>
        private string BuildDisqusCountScript(string shortname)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(StringTable.StringLookup.Get(7782));
            sb.Append(StringTable.StringLookup.Get(7848) + shortname + StringTable.StringLookup.Get(7900));
            sb.Append(StringTable.StringLookup.Get(9096));
            sb.Append(StringTable.StringLookup.Get(9128));
            sb.Append(StringTable.StringLookup.Get(9246));
            sb.Append(StringTable.StringLookup.Get(9304));
            sb.Append(StringTable.StringLookup.Get(9422));
            sb.Append(StringTable.StringLookup.Get(9630));
            sb.Append(StringTable.StringLookup.Get(7304));
            return sb.ToString();
        }

        /// <summary>
        /// Url and text are concatenated between three fragments exactly as passed.
        /// </summary>
        private string BuildAnchor(string text, string url)
        {
            return StringTable.StringLookup.Get(9644) + url + StringTable.StringLookup.Get(9666) + text + StringTable.StringLookup.Get(9750);
        }

        /// <summary>
        /// Checks ShowArticles together with ShowOnlyEvents before ShowOnlyEvents alone, so that
        /// the combined case wins. A day limit is passed only when PastEventsLimit equals the
        /// looked-up value. With ShowOnlyEvents off, the result does not depend on ShowArticles.
        /// </summary>
        private string GetEventFilter()
        {
            SettingsController.NewsSettings newsSettings = (SettingsController.NewsSettings)GetModuleSettings();

            if (newsSettings.ShowArticles && newsSettings.ShowOnlyEvents)
            {
                if (newsSettings.PastEventsLimit == StringTable.StringLookup.Get(9768))
                    return BuildFilterClause(true, true, newsSettings.PastEventsLimitDays);
                return BuildFilterClause(true, true, null);
            }

            if (newsSettings.ShowOnlyEvents)
            {
                if (newsSettings.PastEventsLimit == StringTable.StringLookup.Get(9768))
                    return BuildFilterClause(false, true, newsSettings.PastEventsLimitDays);
                return BuildFilterClause(false, true, null);
            }

            return BuildFilterClause(false, false, null);
        }

        /// <summary>
        /// ListAndEvent requests both kinds and EventOnly requests events. ListOnly, and any other
        /// value, falls to the articles-only clause, which ignores pastDays.
        /// </summary>
        private string GetFilterForDisplayType(DisplayListType displayType, int? pastDays)
        {
            if (displayType == DisplayListType.ListAndEvent)
                return BuildFilterClause(true, true, pastDays);

            if (displayType == DisplayListType.EventOnly)
                return BuildFilterClause(false, true, pastDays);

            return BuildFilterClause(false, false, pastDays);
        }

        /// <summary>
        /// Both kinds with no day limit return an empty string. With a limit, the day count is
        /// appended to a looked-up prefix, so 30 adds "30". showArticles without showEvents ends in
        /// the same final clause as both flags false.
        /// </summary>
        private string BuildFilterClause(bool showArticles, bool showEvents, int? pastDays)
        {
            if (showArticles && showEvents)
            {
                if (pastDays.HasValue)
                    return StringTable.StringLookup.Get(9782) + pastDays.Value.ToString();
                return string.Empty;
            }

            if (showEvents)
            {
                if (pastDays.HasValue)
                    return StringTable.StringLookup.Get(9796) + pastDays.Value.ToString();
                return StringTable.StringLookup.Get(9820);
            }

            return StringTable.StringLookup.Get(9834);
        }

        #endregion

        /// <summary>
        /// Returns true when the parameter is missing. Otherwise it returns true when the parameter
        /// differs from the looked-up value.
        /// </summary>
        private bool IsNotPrintMode()
        {
            if (Request.QueryString[StringTable.StringLookup.Get(9848)] == null)
                return true;

            return (Request.QueryString[StringTable.StringLookup.Get(9848)] != StringTable.StringLookup.Get(9856));
        }

        /// <summary>
        /// Returns true only when the "review" parameter exists and equals the looked-up value.
        /// </summary>
        private bool IsPrintMode()
        {
            return ((Request.QueryString["review"] != null) &&
                (Request.QueryString["review"] == StringTable.StringLookup.Get(9856)));
        }

        /// <summary>
        /// The result of the helper is not checked, so whatever it leaves in the out parameter is
        /// returned, including when the category parameter is missing.
        /// </summary>
        private int CategoryID()
        {
            int CatID;
            StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["category"],out CatID);
            
            return CatID;
        }

        /// <summary>
        /// Starts from ListAndEvent. A missing or non-numeric parameter, or a number matching
        /// neither ListOnly nor EventOnly, keeps that default.
        /// </summary>
        private DisplayListType GetDisplayListType()
        {
            DisplayListType displayListType = DisplayListType.ListAndEvent;
            int temp = 0;
            if (Request.QueryString[StringTable.StringLookup.Get(9884)] != null && int.TryParse(Request.QueryString[StringTable.StringLookup.Get(9884)], out temp))
            {
                if (temp == (int) DisplayListType.ListOnly)
                    displayListType = DisplayListType.ListOnly;
                else if (temp == (int) DisplayListType.EventOnly)
                    displayListType = DisplayListType.EventOnly;
            }

            return displayListType;
        }

        /// <summary>
        /// Returns null when the parameter is absent or not an integer. Any parsed value, including
        /// zero or a negative number, is passed through.
        /// </summary>
        private int? GetEventsLimitByDays()
        {
            int days = 0;
            int? eventsLimitByDays = null;
            if (Request.QueryString[StringTable.StringLookup.Get(9892)] != null && int.TryParse(Request.QueryString[StringTable.StringLookup.Get(9892)], out days))
                eventsLimitByDays = days;

            return eventsLimitByDays;
        }

        /// <summary>
        /// Returns 0 by default, 2 when the parameter equals the looked-up value, and 1 when it is
        /// the literal "2". The unbraced else belongs to the inner if, so both checks run only when
        /// the parameter is present.
        /// </summary>
        private int GetViewMode()
        {
            int viewMode = 0;
            if (Request.QueryString[StringTable.StringLookup.Get(9902)] != null)
                if(Request.QueryString[StringTable.StringLookup.Get(9902)] == StringTable.StringLookup.Get(9856))
                    viewMode = 2;
                else if (Request.QueryString[StringTable.StringLookup.Get(9902)] == "2")
                    viewMode = 1;

            return viewMode;
        }
    }
}

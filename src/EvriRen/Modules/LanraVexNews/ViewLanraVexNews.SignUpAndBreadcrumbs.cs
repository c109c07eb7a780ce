/*
 * Renders the event-registration widget or a reason message into an article body, and builds
 * breadcrumb HTML from either an inline [breadcrumb ...] token or a template block between
 * breadcrumb comment markers. It also handles paging for two grids, rebuilds the current query
 * string as a navigation URL, and approves an article. Registration permissions are kept in the
 * shared eventSignUpData field, so later calls reuse the first lookup. Both breadcrumb builders
 * get an ordered category list from CategoryDB, put the tab name in front under key -1, and call
 * BuildCategoryUrl for each entry. GenerateArticleBreadCrumbs is the public entry that leads to
 * BuildBreadCrumbs.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Url.FriendlyUrl;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Events;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Notifications;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// This Method Does All the Control Logic re: Event Date Registrations.
        /// </summary>
        private void RenderEventRegistration(int articleId, int? recurringId, ref string newsMessage)
        {
            // The permission lookup runs only while eventSignUpData is still null, so a result
            // stored by an earlier call is reused and not queried again.
            if (eventSignUpData == null)
            {
                var eventSignUpParameters = new EventSignUpParameters();
                eventSignUpParameters.News_ModuleID = ModuleId;
                eventSignUpParameters.PortalID = PortalId;
                eventSignUpParameters.UserID = UserInfo.UserID;
                eventSignUpParameters.ArticleID = articleId;
                eventSignUpParameters.RecurringID = recurringId;
                // Superusers and members of the portal's administrator role are flagged so the
                // data layer can treat them as admins.
                eventSignUpParameters.IsAdminOrSuperUser = UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName);
                eventSignUpData = EventsDataDB.HasEventSignUpViewPermission(eventSignUpParameters);
            }

            // All three flags must be true; otherwise newsMessage comes back untouched, with its
            // [BODY] token and body markers still in place.
            if (eventSignUpData != null && eventSignUpData.CanViewArticle && eventSignUpData.IsRegistrationEnabled)
            {
                string registrationMessage = string.Empty;
                if (eventSignUpData.HasRegistrationRights)
                {
                    // replyModal is both the radio group name and the id prefix; for module 5 and
                    // article 12 it is "#msgWindow5_12", so the inputs get ids "#msgWindow5_12_1",
                    // "_0" and "_2".
                    string replyModal = "#msgWindow" + ModuleId + "_" + articleId;
                    string replyPopUp = "#regPopupWindow" + ModuleId + "_" + articleId;
                    string registrationHandlerUrl = _ControlPath + "ExternalServices/EventRegistrationHandler.ashx";
                    // For TabId 3, PortalId 0, module 5, article 12 and recurring 7 this gives
                    // "?TabID=3&PortalID=0&mid=5&ArticleID=12&RecurringID=7#Form"; with no
                    // recurringId the RecurringID pair is left out and the URL ends
                    // "&ArticleID=12#Form".
                    string articleUrl = "?TabID=" + TabId + "&PortalID=" + PortalId + "&mid=" + ModuleId + "&ArticleID=" + articleId +
                                        (recurringId.HasValue ? ("&RecurringID=" + recurringId + "#Form") : "#Form");
                    // Every radio input carries these attributes, which give the handler URL, the
                    // popup selector and the permalink.
                    string dataAttributes = " data-serviceurl='" + registrationHandlerUrl + "' data-replypopup='" + replyPopUp + "' data-permalink='" + articleUrl + "'";

                    // On a first load the stored status decides which radio is checked; on a
                    // postback all three radios are rendered disabled and unchecked.
                    if (!IsPostBack)
                    {
                        //get the users state for this event from the database
                        short registrationStatus = EventsDataDB.GetEventRegisteredUserStatus(articleId, recurringId, UserId);
                        // A status of -1 means no stored registration; the values 1, 0 and 2 match
                        // the attending, not-attending and maybe radios, so only the matching one
                        // gets checked, and any other value leaves all three unchecked.
                        if (registrationStatus != -1)
                        {
                            //user has already registered for this event.
                            registrationMessage =
                                "<div class='eds-eventRegistration'><input type='radio' id='" + replyModal + "_1' name='" + replyModal + "' value='1'" +
                                (registrationStatus == 1 ? " checked='checked'" : string.Empty) + dataAttributes +
                                " /><label for='" + replyModal + "_1'>" + Localization.GetString("EventRegistrationAttending", this.ControlResxFile) + "</label>" +
                                "<input type='radio' id='" + replyModal + "_0' name='" + replyModal + "' value='0'" +
                                (registrationStatus == 0 ? " checked='checked'" : string.Empty) + dataAttributes +
                                " /><label for='" + replyModal + "_0'>" + Localization.GetString("EventRegistrationNotAttending", this.ControlResxFile) + "</label>" +
                                "<input type='radio' id='" + replyModal + "_2' name='" + replyModal + "' value='2'" +
                                (registrationStatus == 2 ? " checked='checked'" : string.Empty) + dataAttributes +
                                " /><label for='" + replyModal + "_2'>" + Localization.GetString("EventRegistrationMaybe", this.ControlResxFile) + "</label></div>";
                        }
                        else
                        {
                            //user has not registered for this event.
                            registrationMessage =
                                "<div class='eds-eventRegistration'><input type='radio' id='" + replyModal + "_1' name='" + replyModal + "' value='1'" + dataAttributes +
                                " /><label for='" + replyModal + "_1'>" + Localization.GetString("EventRegistrationAttending", this.ControlResxFile) + "</label>" +
                                "<input type='radio' id='" + replyModal + "_0' name='" + replyModal + "' value='0'" + dataAttributes +
                                " /><label for='" + replyModal + "_0'>" + Localization.GetString("EventRegistrationNotAttending", this.ControlResxFile) + "</label>" +
                                "<input type='radio' id='" + replyModal + "_2' name='" + replyModal + "' value='2'" + dataAttributes +
                                " /><label for='" + replyModal + "_2'>" + Localization.GetString("EventRegistrationMaybe", this.ControlResxFile) + "</label></div>";
                        }
                    }
                    else
                    {
                        // The postback markup uses the EventRegistrationCancel text for value 0
                        // instead of the not-attending text.
                        registrationMessage =
                            "<div class='eds-eventRegistration'><input type='radio' id='" + replyModal + "_1' name='" + replyModal + "' value='1'" + dataAttributes +
                            " disabled='disabled' /><label for='" + replyModal + "_1'>" + Localization.GetString("EventRegistrationAttending", this.ControlResxFile) + "</label>" +
                            "<input type='radio' id='" + replyModal + "_0' name='" + replyModal + "' value='0'" + dataAttributes +
                            " disabled='disabled' /><label for='" + replyModal + "_0'>" + Localization.GetString("EventRegistrationCancel", this.ControlResxFile) + "</label>" +
                            "<input type='radio' id='" + replyModal + "_2' name='" + replyModal + "' value='2'" + dataAttributes +
                            " disabled='disabled' /><label for='" + replyModal + "_2'>" + Localization.GetString("EventRegistrationMaybe", this.ControlResxFile) + "</label></div>";
                    }
                }
                else
                {
                    //no registration rights - let them know why
                    //not logged in
                    if (UserId == -1)
                    {
                        // A UserId of -1 gets the non-member message, and only that message goes
                        // through ReplaceLinkTokens; the logged-in message is used as it is.
                        registrationMessage = "<p>" + Localization.GetString("EventRegistrationMessageForNonMembers", this.EventRegistrationResxFile);
                        ReplaceLinkTokens(ref registrationMessage);
                    }
                    else
                    {
                        //logged in but without registration rights
                        registrationMessage = "<p>" + Localization.GetString("EventRegistrationWrongRole", this.EventRegistrationResxFile);
                    }
                }

                //remove the areas that are not needed for an event registration request
                StringHelpers.RemovePartTokens("<!--##body_part_start##-->", "<!--##body_part_end##-->", ref newsMessage);
                // The two marker pairs are handled by the StringHelpers calls before [BODY] is
                // replaced, and string.Replace then swaps every remaining [BODY] for the
                // registration HTML.
                StringHelpers.RemoveOnlyTokens("<!--##normalbody_part_start##-->", "<!--##body_part_end##-->", ref newsMessage);
                newsMessage = newsMessage.Replace("[BODY]", registrationMessage);
            }
        }

        /// <summary>
        /// Only the page index is stored here; the grid is not rebound in this handler.
        /// </summary>
        protected void GvArticlePagging_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvArticlePagging.PageIndex = e.NewPageIndex;
        }

        /// <summary>
        /// As with the article grid, this handler only sets the new page index.
        /// </summary>
        protected void GvHeaderArtPagging_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvHeaderArtPagging.PageIndex = e.NewPageIndex;
        }

        /// <summary>
        /// Rebuilds the current query string for NavigateURL. Keys tabid, rx, ry and sc (in any
        /// case) are dropped, as is any key or value that IsXSSAttack flags, and the rest are
        /// URL-encoded.
        /// </summary>
        private string BuildQueryStringUrl(string paramvalue, string param, bool addkeyvalue)
        {
            string urlparam = string.Empty;
            foreach (string key in Request.QueryString.Keys)
            {
                if (
                    key != null
                    && key.ToLowerInvariant() != "tabid"
                    && key.ToLowerInvariant() != "rx"
                    && key.ToLowerInvariant() != "ry"
                    && key.ToLowerInvariant() != "sc"
                    && !StringHelpers.IsXSSAttack(key))
                {
                    // When addkeyvalue is false, the key whose lowercase form equals param is
                    // dropped, so param must be lowercase to match; for "?TabId=3&Page=2&q=x" with
                    // param "page" the result keeps only "q=x".
                    if (addkeyvalue || param != key.ToLowerInvariant())
                    {
                        var val = Request.QueryString[key];
                        if (!StringHelpers.IsXSSAttack(val))
                        {
                            urlparam += Server.UrlEncode(key) + "=" + Server.UrlEncode(val) + "&";
                        }
                    }
                }
            }

            // The new pair is added only if param appears nowhere in the built string, and it is
            // added without URL-encoding.
            if (addkeyvalue && !(urlparam.ToLowerInvariant().Contains(param)))
            {
                urlparam += param + "=" + paramvalue + "&";
            }

            // Splitting on '&' with RemoveEmptyEntries drops the empty piece left by the trailing
            // '&', and an empty query gives an empty array.
            return Globals.NavigateURL("", urlparam.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void ApproveArticle(int articleId)
        {
            // ForceState is set, and the caller's module permissions, admin flag and permission
            // source are passed in so the data layer can decide whether the approval is allowed.
            var moderateApproved = new DataAccess.ModerateApproved
            {
                PortalID = PortalId,
                UserID = UserId,
                ArticleID = articleId,
                NewsModuleID = ModuleId,
                Perm_ViewAllCategores = GetPermissions().ShowAllCategories,
                AdminOrSuperUser = UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName),
                UserCanApprove = GetPermissions().ApproveArticles,
                PermissionSettingsSource = GetModuleSettings().PermissionsPMSource,
                
                ForceState = true
            };

            // Author counts, notifications and the cache are updated only when the state change
            // returns 1; any other result leaves them unchanged.
            if (DataAccess.EditArticleApproveState(moderateApproved) == 1)
            {
                DataAccess.UpdateAuthorArticleCountByArticleID(articleId, PortalId);

                EdsNotifications.SendNotificationAfterArticleApproveToggle(Page, PortalSettings, UserInfo, GetPortalSettings(), GetModuleSettings(), GetPermissions(), PortalId, TabId, ModuleId, articleId, SharedResxFile, GetSocialQueryString(), GetUseFriendlyUrls());

                // clear the cache because something has changed
                edsCacheManager.ClearNewsAndRotatorCacheByPortal(PortalId);
            }
        }

        /// <summary>
        /// Helper function to generate the breadcrumb header HTML
        /// </summary>
        /// <returns>string.Empty when no article is shown, otherwise the article breadcrumb html links</returns>
        public string GenerateArticleBreadCrumbs()
        {
            int sharedId;
            // Breadcrumbs are built only when a current article exists and ArticlesID parses as a
            // key; in that case BuildBreadCrumbs reads the detail template itself.
            if (GetCurrentArticle() != null && StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["ArticlesID"], out sharedId))
            {
                return BuildBreadCrumbs(GetArticleDetailTemplate(), sharedId);
            }

            return string.Empty;
        }

        private string BuildCategoryUrl(string categoryId, string categoryName)
        {
            // Key -1 is the root entry that both breadcrumb builders insert, and it links to the
            // current tab with no extra parameters.
            if (categoryId == "NewsMain" || categoryId == "-1") // the root entry of the breadcrumb (key -1)
            {
                return Globals.NavigateURL(""); // to the home page
            }

            // The category name is passed through characterReplacements before
            // CleanNameForURLQuery, so both the friendly and the plain URL use the same cleaned
            // name.
            string cleanName = StringHelpers.ReplaceCharacters(categoryName, this.characterReplacements);

            // The friendly-URL path adds GetListFilter() to the query string as it is.
            if (GetUseFriendlyUrls())
            {
                var instance = FriendlyUrlProvider.Instance();
                TabInfo tab = new TabController().GetTab(TabId, PortalId, false);
                return instance.FriendlyUrl(
                    tab, "tabId=" + TabId.ToString() + "&Event=" + this.ModuleId + GetListFilter() + "&New=" + categoryId + "&SRC&ArticleName=" + StringHelpers.CleanNameForURLQuery(cleanName));
            }

            // The plain path passes the list filter with "sc=" removed as a separate segment, and
            // an empty filter becomes an empty string in the array.
            return Globals.NavigateURL(
                string.Empty,
                new[]
                    {
                       "Event=" + ModuleId.ToString(),
                       "New=" + categoryId,
                       "SRC",
                       string.IsNullOrEmpty(GetListFilter()) ? string.Empty : GetListFilter().Replace("sc=", string.Empty),
                       "ArticleName=" + StringHelpers.CleanNameForURLQuery(cleanName)
                    });
        }

        private void ReplaceBreadCrumbTokens(ref string newsMessage, Article article = null)
        {
            try
            {
                // Only the first [breadcrumb token is handled. If there is none, indx is -1 and
                // IndexOf throws; the catch below then leaves newsMessage unchanged.
                int indx = newsMessage.IndexOf("[breadcrumb");
                int endindx = newsMessage.IndexOf(']', indx);

                if (endindx != -1)
                {
                    //split up the tokens
                    string foundStr = newsMessage.Substring(indx, endindx + 1 - indx);
                    string linkSeparator = "&gt;&gt;";
                    bool addArticleTitleAfterCategory = true;

                    if (foundStr.Contains("separator"))
                    {
                        // The offset of 11 skips the 9 letters of "separator" plus '=' and the
                        // opening quote, so [breadcrumb separator=" / "] gives " / ".
                        linkSeparator = foundStr.Substring(foundStr.IndexOf("separator") + 11);
                        linkSeparator = linkSeparator.Substring(0, linkSeparator.IndexOf('"'));
                    }

                    if (foundStr.Contains("showtitle"))
                    {
                        // The same offset of 11 works for "showtitle", which is also 9 letters
                        // long.
                        var showArticleTitleText = foundStr.Substring(foundStr.IndexOf("showtitle") + 11);
                        showArticleTitleText = showArticleTitleText.Substring(0, showArticleTitleText.IndexOf('"'));

                        // A value that is not a boolean falls back to true, the same as when the
                        // attribute is missing.
                        if (!Boolean.TryParse(showArticleTitleText, out addArticleTitleAfterCategory))
                        {
                            addArticleTitleAfterCategory = true;
                        }
                    }

                    int currentArticleId = 0;
                    // If ArticlesID is missing or does not parse, currentArticleId stays 0 and
                    // that value goes to the category lookup.
                    StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["ArticlesID"], out currentArticleId);

                    // The token is rendered when no article is passed, or when an article is
                    // passed and ArticlesID parsed to a positive id; otherwise the token is
                    // removed.
                    if (article == null || article != null && currentArticleId > 0)
                    {
                        string breadCrumb = "<div class='eds-breadcrumb'>";

                        // When categories is null the token is still replaced, by an empty
                        // breadcrumb div.
                        OrderedDictionary categories = CategoryDB.GetCategoriesForBreadCrumb(PortalId, ModuleId, currentArticleId, GetCurrentLocale());

                        if (categories != null)
                        {
                            if (addArticleTitleAfterCategory)
                            {
                                // The showtitle flag decides whether the tab-name root link is
                                // added; the article title at the end depends only on an article
                                // being passed in.
                                categories.Insert(0, -1, PortalSettings.ActiveTab.TabName);
                            }

                            string tmpURL = "<a class='eds-breadcrumb' href='[URL]'>[CATEGORYNAME]</a>";

                            bool isFirst = true;
                            foreach (DictionaryEntry catInfo in categories)
                            {
                                // The pattern is reset on each pass because Replace works on the
                                // previous link's text.
                                tmpURL = "<a class='eds-breadcrumb' href='[URL]'>[CATEGORYNAME]</a>";
                                tmpURL = tmpURL.Replace("[CATEGORYNAME]", catInfo.Value.ToString());
                                tmpURL = tmpURL.Replace("[URL]", this.BuildCategoryUrl(catInfo.Key.ToString(), catInfo.Value.ToString()));
                                // The separator goes before every link except the first, so three
                                // entries give A>>B>>C with the default "&gt;&gt;".
                                if (!isFirst)
                                {
                                    tmpURL = linkSeparator + tmpURL;
                                }

                                breadCrumb += tmpURL;
                                isFirst = false;
                            }

                            if (article != null)
                            {
                                // The article title is added as plain text in a span, not as a
                                // link.
                                breadCrumb += linkSeparator + "<span class='eds-breadcrumb'>" + article.Title + "</span>";
                            }
                        }

                        breadCrumb += "</div>";
                        // The whole token, attributes included, is replaced by the finished
                        // breadcrumb.
                        newsMessage = newsMessage.Replace(foundStr, breadCrumb);
                    }
                    else
                    {
                        newsMessage = newsMessage.Replace(foundStr, string.Empty);
                    }
                }
            }
            catch 
            {
                //it ments something went morang while trying to create a bread crumb, for now we only passing this exception 
            }
        }

        /// <summary>
        /// The template is the text between the breadcrumb start and end comments. It is taken from
        /// the article detail template when a current article exists and from newsMessage
        /// otherwise; for "&lt;!--##breadcrumb##--&gt;&lt;a
        /// href='[URL]'&gt;[RX]&lt;/a&gt;&lt;!--##/breadcrumb##--&gt;" it is "&lt;a
        /// href='[URL]'&gt;[RX]&lt;/a&gt;".
        /// </summary>
        private string BuildBreadCrumbs(string newsMessage, int currentArticleId)
        {
            string breadcrumbTemplate = string.Empty;

            if (GetCurrentArticle() != null)
            {
                const string startstring = "<!--##breadcrumb##-->";
                int indx = GetArticleDetailTemplate().IndexOf(startstring);

                if (indx != -1)
                {
                    const string endstring = "<!--##/breadcrumb##-->";
                    int endindx = GetArticleDetailTemplate().IndexOf(endstring, indx);

                    if (endindx != -1)
                    {
                        breadcrumbTemplate = GetArticleDetailTemplate().Substring(indx + startstring.Length, endindx - indx - startstring.Length);
                    }
                }
            }
            else
            {
                const string startstring = "<!--##breadcrumb##-->";
                int indx = newsMessage.IndexOf(startstring);

                if (indx != -1)
                {
                    const string endstring = "<!--##/breadcrumb##-->";
                    int endindx = newsMessage.IndexOf(endstring, indx);

                    if (endindx != -1)
                    {
                        breadcrumbTemplate = newsMessage.Substring(indx + startstring.Length, endindx - indx - startstring.Length);
                    }
                }
            }

            // With no start marker, no end marker after it, or an empty block, no breadcrumb is
            // produced.
            if (string.IsNullOrEmpty(breadcrumbTemplate))
            {
                return string.Empty;
            }

            string breadcrumb = string.Empty;

            OrderedDictionary categories = CategoryDB.GetCategoriesForBreadCrumb(PortalId, ModuleId, currentArticleId, GetCurrentLocale());

            if (categories.Count > 0)
            {
                // The tab name is always put first under key -1, and the loops below cast each key
                // to int.
                categories.Insert(0, -1, PortalSettings.ActiveTab.TabName);
                string tmpBread = breadcrumbTemplate;

                // When the module is bound to a category, the root is always output and only the
                // entries after the bound category follow it; for the list root, 4, 7, 9 bound to
                // 7 the output is root then 9.
                if (GetModuleSettings().ModuleBoundToCategory != -1)
                {
                    bool foundBound = false;
                    foreach (DictionaryEntry catInfo in categories)
                    {
                        // Entries before the bound category are skipped until the bound key is
                        // seen, and the bound entry itself only sets foundBound.
                        if (foundBound || (int)catInfo.Key == -1)
                        {
                            tmpBread = breadcrumbTemplate;

                            if (tmpBread.Contains("[RX]"))
                            {
                                tmpBread = tmpBread.Replace("[RX]", catInfo.Value.ToString());
                            }

                            if (tmpBread.Contains("[URL]"))
                            {
                                tmpBread = tmpBread.Replace("[URL]", this.BuildCategoryUrl(catInfo.Key.ToString(), catInfo.Value.ToString()));
                            }

                            // The bound category is never output, even if its key turns up again
                            // after foundBound is set.
                            if ((int)catInfo.Key == -1 || (int)catInfo.Key != GetModuleSettings().ModuleBoundToCategory)
                            {
                                breadcrumb += tmpBread;
                            }
                        }
                        else if ((int)catInfo.Key == GetModuleSettings().ModuleBoundToCategory)
                        {
                            foundBound = true;
                        }
                    }

                    // If the bound category is not in this article's list, no breadcrumb is
                    // returned at all, not even the root.
                    if (!foundBound)
                    {
                        return string.Empty;
                    }
                    return breadcrumb;
                }
                
                // With no bound category, each entry, root first, fills its own copy of the
                // template, and the copies are joined in order.
                foreach (DictionaryEntry catInfo in categories)
                {
                    tmpBread = breadcrumbTemplate;

                    if (tmpBread.Contains("[RX]"))
                    {
                        tmpBread = tmpBread.Replace("[RX]", catInfo.Value.ToString());
                    }

                    if (tmpBread.Contains("[URL]"))
                    {
                        tmpBread = tmpBread.Replace("[URL]", this.BuildCategoryUrl(catInfo.Key.ToString(), catInfo.Value.ToString()));
                    }

                    breadcrumb += tmpBread;
                }

                return breadcrumb;
            }

            // An empty category list gives an empty breadcrumb even when a template was found.
            return string.Empty;
        }
    }
}

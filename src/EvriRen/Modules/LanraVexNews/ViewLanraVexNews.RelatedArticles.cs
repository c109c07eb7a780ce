/*
 * Builds the HTML for the related-articles block of the current article. It loads a template file,
 * falling back to a localized resource, and cuts it into header, detail and footer sections using
 * marker pairs of the form "[X]Y[X]". It scans the detail section for token names and adds them to
 * the shared list from GetTemplateTokens. It then fills a fresh copy of the detail section for
 * each related article, using the per-portal SharingInfo cache in sharingInfoByArticle. Header,
 * filled details and footer are joined in that order; any exception is logged and yields an empty
 * string.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Tokens;
using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexNews.Categories;

#endregion

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        #region Methods
        private string BuildRelatedArticlesHtml(Article article, string templateFolder, string templateFileName)
        {
            // When related articles are turned off in module settings, nothing is looked up and
            // the caller gets an empty string.
            if (!GetModuleSettings().EnableRelatedArticles)
                return string.Empty;
            // This call comes before _relatedArticleList is read, both by the emptiness test below
            // and by the main loop further down.
            GetCurrentArticle().RelatedArticleList(PortalSettings, UserInfo, GetPortalSettings().DaylightSavingTime,
                                               GetModuleSettings(), GetPermissions());
            // An empty related list returns an empty string, so the header and footer are never
            // rendered on their own.
            if (!GetCurrentArticle()._relatedArticleList.Any())
                return string.Empty;
            try
            {
                // The folder and file name are joined with no separator, so templateFolder must
                // already end with one. A template that reads back null or empty is replaced by
                // the localized default resource.
                var templateHtml = FileHelper.ReadFile(Server.MapPath(templateFolder + templateFileName));
                if (string.IsNullOrEmpty(templateHtml))
                    templateHtml = Localization.GetString("103830.HTML", this.ControlResxFile);

                // Each section is enclosed by two copies of its marker. Spaces in the shared token
                // name become underscores, so the template must spell it that way.
                var headerTemplateHtml = string.Format("[{0}]{1}[{0}]", Token.News.RelatedArticle.Header, Token.News.RelatedArticle.Token.Replace(" ", "_"));
                var detailTemplateHtml = string.Format("[{0}]{1}[{0}]", Token.News.RelatedArticle.Detail, Token.News.RelatedArticle.Token.Replace(" ", "_"));
                var footerTemplateHtml = string.Format("[{0}]{1}[{0}]", Token.News.RelatedArticle.Footer, Token.News.RelatedArticle.Token.Replace(" ", "_"));
                var detailTemplateHTMLBackup = string.Empty;
                var headerTemplateHTMLBackup = string.Empty;
                var footerTemplateHTMLBackup = string.Empty;

                // Static localizations are replaced before the sections are cut out, so the
                // header, detail and footer copies already hold localized text.
                StringHelpers.TemplateReplaceStaticLocalizations(ref templateHtml, this.ControlResxFile);

                var tokenIndex = 0;

                // The header needs both the header and footer markers. It is cut from 21
                // characters past the start of the header marker up to the first footer marker.
                if (templateHtml.Contains(headerTemplateHtml) && templateHtml.Contains(footerTemplateHtml))
                {
                    // fill header
                    tokenIndex = templateHtml.IndexOf(headerTemplateHtml) + 21;
                    // The footer marker is only searched from the start of the text. A footer
                    // marker placed before the header marker gives a negative length, so Substring
                    // throws and the catch block returns an empty string.
                    headerTemplateHTMLBackup = templateHtml.Substring(tokenIndex, templateHtml.IndexOf(footerTemplateHtml) - tokenIndex);
                    // If the detail marker sits inside that span, the header copy is cut off where
                    // the detail section starts.
                    if (headerTemplateHTMLBackup.Contains(detailTemplateHtml))
                        headerTemplateHTMLBackup = headerTemplateHTMLBackup.Substring(0, headerTemplateHTMLBackup.IndexOf(detailTemplateHtml));
                }
                // The detail section starts 29 characters past the first detail marker and ends at
                // the next detail marker found after that offset. Without a closing marker,
                // IndexOf gives -1, Substring throws and the whole block is lost to the catch.
                if (templateHtml.Contains(detailTemplateHtml) && templateHtml.Contains(detailTemplateHtml))
                {
                    // fill details
                    tokenIndex = templateHtml.IndexOf(detailTemplateHtml) + 29;
                    detailTemplateHTMLBackup = templateHtml.Substring(tokenIndex, templateHtml.IndexOf(detailTemplateHtml, tokenIndex) - tokenIndex);
                }

                // The footer lies between the first footer marker, skipped by 21 characters, and
                // the next footer marker after it.
                if (templateHtml.Contains(footerTemplateHtml) && templateHtml.Contains(footerTemplateHtml))
                {
                    // fill footer
                    tokenIndex = templateHtml.IndexOf(footerTemplateHtml) + 21;
                    footerTemplateHTMLBackup = templateHtml.Substring(tokenIndex, templateHtml.IndexOf(footerTemplateHtml, tokenIndex) - tokenIndex);
                }


                // The token scan works on a copy so that detailTemplateHTMLBackup stays intact as
                // the per-article source.
                var remainingTemplate = detailTemplateHTMLBackup;
                var startIndex = remainingTemplate.IndexOf("{Detail@@");
                var endIndex = -1;
                while (startIndex != -1)
                {
                    // The token name is read from 28 characters past "{Detail@@" up to the next
                    // "]". A missing "]" stops the scan, and any tokens after that point are not
                    // registered.
                    endIndex = remainingTemplate.IndexOf("]", startIndex + 28);
                    if (endIndex == -1)
                        break;
                    var token = remainingTemplate.Substring(startIndex + 28, endIndex - (startIndex + 28));
                    // Anything from the first dash on is dropped. A name read as "Title-50" is
                    // registered as "Title", which is the value the switch below matches.
                    if (token.Contains("-"))
                        token = token.Substring(0, token.IndexOf("-"));
                    // The token list is shared and only grows here. Duplicates are skipped, so
                    // each name is handled once per article in the switch.
                    if (!GetTemplateTokens().Contains(token))
                        GetTemplateTokens().Add(token);
                    // The text from "{Detail@@" up to, but not including, the "]" is removed.
                    // Searching again from the same startIndex then finds the next token rather
                    // than the same one.
                    remainingTemplate = remainingTemplate.Remove(startIndex, endIndex - startIndex);
                    startIndex = remainingTemplate.IndexOf("{Detail@@", startIndex);
                }

                var RelatedNewsHTML = new StringBuilder();
                // The header is appended first. It may be empty when the template lacks the header
                // or footer markers.
                RelatedNewsHTML.AppendLine(headerTemplateHTMLBackup);
                // A single custom-field replacer is built and reused for every related article.
                var cfTokenReplacer = new CFTokenReplacer(NewsViewMode.Normal, PortalSettings, GetCurrentLocale(), GetModuleSettings().CFShowOnlyFilledItems, _ControlPath);

                List<Category> categoriesCache = null;
                // The viewable-category list is loaded only when a CategoryList token is in use.
                // It is also skipped when the permissions show all categories or the user is a
                // superuser or portal administrator. Left null, it means no category filtering
                // below.
                if (GetTemplateTokens().Contains("CategoryList") && !GetPermissions().ShowAllCategories && !UserInfo.IsSuperUser && !UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                {
                    categoriesCache = NewsDataDB.GetViewCategories(ModuleId, PortalId, UserId, GetModuleSettings().PermissionsPMSource);
                }

                foreach (var relatedArticle in GetCurrentArticle()._relatedArticleList)
                {
                    // SharingInfo is cached per portal ID in the shared dictionary. Articles from
                    // the same portal reuse one instance, and the whole dictionary is also passed
                    // to the category replacement.
                    if (!sharingInfoByArticle.ContainsKey(relatedArticle.PortalID))
                    {
                        sharingInfoByArticle.Add(relatedArticle.PortalID, new SharingInfo(relatedArticle.PortalID, Request.ApplicationPath));
                    }
                    var sharingInfo = sharingInfoByArticle[relatedArticle.PortalID];
                    // Each article starts from an untouched copy of the detail section, so
                    // replacements never carry over from one article to the next.
                    var relatedArtHTML = detailTemplateHTMLBackup;
                    // Custom-field tokens are replaced first. The image token is resolved next,
                    // and its returned link is kept in imgSrcLink for the later "Image" case.
                    relatedArtHTML = cfTokenReplacer.ArticleTokenReplace(relatedArtHTML, relatedArticle.ArticleID, relatedArticle.CFGroupeID, sharingInfo, "");
                    var imgSrcLink = Tokens.TokenReplace.ReplaceImageToken(GetModuleSettings(), ref relatedArtHTML, "{Detail@@", ModuleId, relatedArticle.ArticleID, relatedArticle.ArticleImage, GetThumbImageSuffix(), sharingInfo.HomeDirectory, sharingInfo.portalInfo.HomeDirectoryMapPath);

                    // Event-date handling runs only when at least one related-event or
                    // publish-date marker is present in this article's HTML.
                    if (
                        relatedArtHTML.Contains("<{LinkRelatedEvent}>") ||
                        relatedArtHTML.Contains("<{DateRelatedEvent}>") ||
                        relatedArtHTML.Contains("<{DateRelatedEvent:") ||
                        relatedArtHTML.Contains("<{DateRelatedEventRange}>") ||
                        relatedArtHTML.Contains("<{DateRelatedEventRange:") ||
                        relatedArtHTML.Contains("<{DateRelatedPublish}>")
                        )
                    {
                        // Event dates are converted from UTC to portal time with the display
                        // daylight-saving hours before formatting. The start date fills the
                        // DateRelatedEvent tokens.
                        if (relatedArticle.EventArticle && relatedArticle.EventInfo != null)
                        {
                            //General časti
                            StringHelpers.RemovePartTokens("<{DateRelatedEvent:", ">", ref relatedArtHTML);
                            StringHelpers.RemoveOnlyTokens("<{DateRelatedEvent}>", ">", ref relatedArtHTML);
                            StringHelpers.ReplaceTokenWithDateFormat("<{DateRelatedEvent", "]", ref relatedArtHTML, DateTimeHelper.ConvertDateTimeFromUTC(relatedArticle.EventInfo.StartDate, PortalSettings, GetDisplayDaylightSavingHours()));


                            //Range
                            if (relatedArticle.EventInfo.ShowEndDate)
                            {
                                StringHelpers.RemoveOnlyTokens("<{DateRelatedEventRange}>", "<{DateRelatedEventRange}>", ref relatedArtHTML);
                                StringHelpers.ReplaceTokenWithDateFormat("<{DateRelatedEventRange", "]", ref relatedArtHTML, DateTimeHelper.ConvertDateTimeFromUTC(relatedArticle.EventInfo.EndDate, PortalSettings, GetDisplayDaylightSavingHours()));
                            }
                            else
                            {
                                StringHelpers.RemovePartTokens("<{DateRelatedEventRange}>", "<{DateRelatedEventRange}>", ref relatedArtHTML);
                                StringHelpers.RemovePartTokens("<{DateRelatedEventRange", "]", ref relatedArtHTML);
                            }

                            // The publish-date token is replaced with a combined start/end string.
                            // It uses the current culture's short date and time formats.
                            if (relatedArtHTML.Contains("<{DateRelatedPublish}>"))
                            {
                                var eventDate = DateTimeHelper.ConvertDateTimeFromUTC(relatedArticle.EventInfo.StartDate, PortalSettings, GetDisplayDaylightSavingHours());
                                var eventEndDate = DateTimeHelper.ConvertDateTimeFromUTC(relatedArticle.EventInfo.EndDate, PortalSettings, GetDisplayDaylightSavingHours());
                                // This full ToString form is kept only when the end date falls on
                                // an earlier day than the start, because every branch below needs
                                // end on or after start.
                                var eventDateReplacement = eventDate.ToString();
                                //if no time 
                                if ((eventDate.Date == eventEndDate.Date) && relatedArticle.EventInfo.WhloeDay)
                                {
                                    eventDateReplacement = eventDate.ToShortDateString();
                                }
                                else if ((eventDate.Date < eventEndDate.Date) && relatedArticle.EventInfo.WhloeDay)
                                {
                                    // A whole-day event over several days shows "start-end" as
                                    // dates when ShowEndDate is set, and just the start date
                                    // otherwise.
                                    eventDateReplacement = eventDate.ToShortDateString()
                                                           + (relatedArticle.EventInfo.ShowEndDate ? ("-" + eventEndDate.ToShortDateString()) : "");
                                }
                                else if (eventDate.Date == eventEndDate.Date) // in one day in time
                                {
                                    // A timed event within one day with ShowEndDate set shows the
                                    // date, start time and "-" end time. An event from 10:00 to
                                    // 12:00 gives "date 10:00-12:00" in a 24-hour culture.
                                    eventDateReplacement = eventDate.ToShortDateString() + " "
                                                           + eventDate.ToShortTimeString()
                                                           + (relatedArticle.EventInfo.ShowEndDate ? ("-" + eventEndDate.ToShortTimeString()) : "");
                                }
                                else if (eventDate.Date < eventEndDate.Date) // in more days in time
                                {
                                    // A timed event over several days appends the end date and
                                    // time after the dash, again only when ShowEndDate is set.
                                    eventDateReplacement = eventDate.ToShortDateString() + " "
                                                           + eventDate.ToShortTimeString()
                                                           + (relatedArticle.EventInfo.ShowEndDate ? ("-" + eventEndDate.ToShortDateString() + " " + eventEndDate.ToShortTimeString()) : "");
                                    
                                }
                                relatedArtHTML = relatedArtHTML.Replace("<{DateRelatedPublish}>", eventDateReplacement);

                            }

                        }
                        else //Non Event Article
                        {
                            // For non-event articles the event-date markers are removed.
                            // DateRelatedPublish and range tokens are left as they are in this
                            // branch.
                            StringHelpers.RemovePartTokens("<{DateRelatedEvent}>", ">", ref relatedArtHTML);
                            StringHelpers.RemoveOnlyTokens("<{DateRelatedEvent:", ">", ref relatedArtHTML);
                        }
                    }

                    // Every registered token name is handled in turn. Names with no matching case
                    // leave the HTML unchanged.
                    foreach (var templateToken in GetTemplateTokens())
                    {
                        switch (templateToken)
                        {
                            case "Title":
                                // "<{TitleRelatedArticle@@N]" shows the title cut to N characters.
                                // Only the first occurrence's N is read, but Replace changes every
                                // occurrence with that same N.
                                var tokenTitle = "<{TitleRelatedArticle@@";
                                if (relatedArtHTML.Contains(tokenTitle))
                                {
                                    var titleLength = relatedArtHTML.Substring(relatedArtHTML.IndexOf(tokenTitle) + tokenTitle.Length);
                                    // A missing "]" after the prefix makes IndexOf return -1.
                                    // Substring then throws, and the catch discards the whole
                                    // block.
                                    titleLength = titleLength.Substring(0, titleLength.IndexOf("]"));
                                    var titleMaxLength = 0;
                                    // The title is cut only when N parses as an integer and the
                                    // title is longer than N. With N = 20 and a 35-character
                                    // title, StringCut(title, 20) is used; a non-numeric N inserts
                                    // the full title.
                                    if (int.TryParse(titleLength, out titleMaxLength) && relatedArticle.Title.Length > titleMaxLength)
                                        relatedArtHTML = relatedArtHTML.Replace(tokenTitle + titleLength + "]", StringHelpers.StringCut(relatedArticle.Title, titleMaxLength).Replace("ngs=\"", "data-lightbox=\""));
                                    else
                                        relatedArtHTML = relatedArtHTML.Replace(tokenTitle + titleLength + "]", relatedArticle.Title.Replace("ngs=\"", "data-lightbox=\""));
                                }
                                // The plain title token gets the full title, with the same
                                // attribute-text substitution as the length-limited form.
                                relatedArtHTML = relatedArtHTML.Replace("<{TitleRelatedArticle}>", relatedArticle.Title.Replace("ngs=\"", "data-lightbox=\""));
                                break;
                            case "SubTitle":
                                var tokenSubTitle = "<{SubTitleRelatedArticle@@";
                                if (relatedArtHTML.Contains(tokenSubTitle))
                                {
                                    var subTitleLength = relatedArtHTML.Substring(relatedArtHTML.IndexOf(tokenSubTitle) + tokenSubTitle.Length);
                                    subTitleLength = subTitleLength.Substring(0, subTitleLength.IndexOf("]"));
                                    var subtitleMaxLength = 0;
                                    // The subtitle follows the same length-limit rule as the
                                    // title, without the attribute substitution. A subtitle of 12
                                    // characters with N = 30 is inserted whole.
                                    if (int.TryParse(subTitleLength, out subtitleMaxLength) && relatedArticle.SubTitle.Length > subtitleMaxLength)
                                        relatedArtHTML = relatedArtHTML.Replace(tokenSubTitle + subTitleLength + "]", StringHelpers.StringCut(relatedArticle.SubTitle, subtitleMaxLength));
                                    else
                                        relatedArtHTML = relatedArtHTML.Replace(tokenSubTitle + subTitleLength + "]", relatedArticle.SubTitle);
                                }
                                relatedArtHTML = relatedArtHTML.Replace("<{SubTitleRelatedArticle}>", relatedArticle.SubTitle);

                                break;
                            case "Summary":
                                string summaryText;
                                // A recurring event with its own content uses the event summary
                                // instead of the article summary. Either one is HTML-decoded
                                // first.
                                if (relatedArticle.RecurringID != null && relatedArticle.EventInfo != null && relatedArticle.EventInfo.HasContent)
                                    summaryText = HttpUtility.HtmlDecode(relatedArticle.EventInfo.Summary);
                                else
                                    summaryText = HttpUtility.HtmlDecode(relatedArticle.Summary);
                                // Document and link tokens inside the summary are expanded before
                                // it is inserted. A length limit therefore counts the expanded,
                                // decoded text.
                                Tokens.TokenReplace.ReplaceDocumentToken(ref summaryText, PortalId, ModuleId, relatedArticle.ArticleID, _ControlPath, UserId);
                                Tokens.TokenReplace.ReplaceLinkToken(ref summaryText, PortalId, ModuleId, TabId, relatedArticle.ArticleID, _ControlPath, GetCurrentLocale(), GetUseFriendlyUrls());



                                var tokenArtSummary = "<{SummaryRelatedArticle@@";
                                if (relatedArtHTML.Contains(tokenArtSummary))
                                {
                                    var artSummaryLength = relatedArtHTML.Substring(relatedArtHTML.IndexOf(tokenArtSummary) + tokenArtSummary.Length);
                                    artSummaryLength = artSummaryLength.Substring(0, artSummaryLength.IndexOf("]"));
                                    var sumMaxLength = 0;
                                    // Cutting applies to that expanded HTML string, and the plain
                                    // summary token always receives the full text.
                                    if (int.TryParse(artSummaryLength, out sumMaxLength) && summaryText.Length > sumMaxLength)
                                        relatedArtHTML = relatedArtHTML.Replace(tokenArtSummary + artSummaryLength + "]", StringHelpers.StringCut(summaryText, sumMaxLength));
                                    else
                                        relatedArtHTML = relatedArtHTML.Replace(tokenArtSummary + artSummaryLength + "]", summaryText);
                                }
                                relatedArtHTML = relatedArtHTML.Replace("<{SummaryRelatedArticle}>", summaryText);

                                break;
                            case "Details":
                                string detailsText;
                                // The details text is chosen the same way as the summary,
                                // preferring recurring-event content when it exists.
                                if (relatedArticle.RecurringID != null && relatedArticle.EventInfo != null && relatedArticle.EventInfo.HasContent)
                                    detailsText = HttpUtility.HtmlDecode(relatedArticle.EventInfo.Article);
                                else
                                    detailsText = HttpUtility.HtmlDecode(relatedArticle.Article);

                                // Only the part before the first splitter comment is kept, so a
                                // split article shows its first part here.
                                if (detailsText.Contains("<!--articles splitter-->"))
                                    detailsText = detailsText.Substring(0, detailsText.IndexOf("<!--articles splitter-->"));

                                // The splitter token is removed before document and link tokens
                                // are expanded, so it never reaches the output.
                                StringHelpers.RemoveSingleToken("<!-- articleSplitter@@", "]", ref detailsText);


                                Tokens.TokenReplace.ReplaceDocumentToken(ref detailsText, PortalId, ModuleId, relatedArticle.ArticleID, _ControlPath, UserId);
                                Tokens.TokenReplace.ReplaceLinkToken(ref detailsText, PortalId, ModuleId, TabId, relatedArticle.ArticleID, _ControlPath, GetCurrentLocale(), GetUseFriendlyUrls());



                                var detailToken = "<{DetailRelatedArticle@@";
                                if (relatedArtHTML.Contains(detailToken))
                                {
                                    var detailLength = relatedArtHTML.Substring(relatedArtHTML.IndexOf(detailToken) + detailToken.Length);
                                    detailLength = detailLength.Substring(0, detailLength.IndexOf("]"));
                                    var detailMaxLength = 0;
                                    // The length limit works like the summary's. It is measured on
                                    // the already truncated and expanded details text.
                                    if (int.TryParse(detailLength, out detailMaxLength) && detailsText.Length > detailMaxLength)
                                        relatedArtHTML = relatedArtHTML.Replace(detailToken + detailLength + "]", StringHelpers.StringCut(detailsText, detailMaxLength));
                                    else
                                        relatedArtHTML = relatedArtHTML.Replace(detailToken + detailLength + "]", detailsText);
                                }
                                relatedArtHTML = relatedArtHTML.Replace("<{DetailRelatedArticle}>", detailsText);
                                break;
                            case "Image":
                                // This uses the image link worked out earlier by ReplaceImageToken
                                // for this article.
                                relatedArtHTML = relatedArtHTML.Replace("<{ImageRelatedArticle}>", imgSrcLink);
                                break;
                            case "TimeZoneTitle":
                                // This inserts the standard-time name of the portal's time zone,
                                // even while daylight saving is in effect.
                                relatedArtHTML = relatedArtHTML.Replace("<{TimeZoneTitleRelatedArticle}>", PortalSettings.TimeZone.StandardName);
                                break;
                            case "CategoryList":
                                // The article's Categories are reassigned in place, keeping only
                                // IDs from the viewable list. The filtered list stays on the
                                // related-article object after this method.
                                if (categoriesCache != null && categoriesCache.Count > 0)
                                    relatedArticle.Categories = relatedArticle.Categories.Where(c => categoriesCache.Select(vc => vc.CategoryID).Contains(c.CategoryID)).ToList();
                                // The "@@" form is rewritten to the ":" form before the shared
                                // category replacer runs.
                                relatedArtHTML = relatedArtHTML.Replace("<{CategoryList@@", "<{CategoryList:");
                                Tokens.TokenReplace.Categories(ref relatedArtHTML, ModuleId, selectedCategoryLink, relatedArticle.Categories, sharingInfoByArticle, Request.ApplicationPath);
                                break;
                            case "AuthorName":
                                var author = string.Empty;
                                var dsProfile = new DataSet();
                                // The author name is the user's display name, or the alias when
                                // one is set. The localized "DefaultManager" text is used when
                                // there is no user ID or the user cannot be loaded.
                                if (relatedArticle.UserID != null)
                                {
                                    var user = LoadUser(relatedArticle.PortalID, relatedArticle.UserID.Value);
                                    if (user != null)
                                    {
                                        // The profile data set is filled only when the user is
                                        // loaded. Otherwise it stays empty and the link falls back
                                        // to "#".
                                        dsProfile = edsCacheManager.GetAuthorProfileAndUserInfoFromCache(user.UserID, relatedArticle.PortalID);
                                        if (string.IsNullOrEmpty(relatedArticle.AuthorAliasName))
                                            author = user.DisplayName;
                                        else
                                            author = relatedArticle.AuthorAliasName;
                                    }
                                    else
                                        author = Utils.GetLocalizedResource(this, "DefaultManager");
                                }
                                else
                                    author = Utils.GetLocalizedResource(this, "DefaultManager");
                                // The name is encoded before insertion into the HTML.
                                relatedArtHTML = relatedArtHTML.Replace("<{AuthorNameRelatedArticle}>", EncodeText(author));
                                if (!relatedArtHTML.Contains("<{AuthorLinkRelatedArticle}>"))
                                    continue;
                                if (dsProfile.Tables.Count > 0 && dsProfile.Tables[0].Rows.Count > 0)
                                {
                                    string authorLink = string.Empty;
                                    // Only the first profile row is checked. If its property is
                                    // "Website", that value becomes the link; otherwise a link to
                                    // the news page for this author is built.
                                    if (dsProfile.Tables[0].Rows[0]["PropertyName"].ToString() == "Website")
                                        authorLink = dsProfile.Tables[0].Rows[0]["PropertyValue"].ToString();
                                    else
                                    {
                                        // When links open in the current page, the page mode uses
                                        // this module ID; any other setting uses "NEWS_ID".
                                        var newsPageMode = GetModuleSettings().OpenLinksInPage == "Current" ? ModuleId.ToString() : "NEWS_ID";
                                        // The target tab is the current tab when the setting is
                                        // "Current" or empty. Otherwise it is the number before
                                        // the first dash, so "57-412" targets tab 57. A value
                                        // without a dash makes Substring throw.
                                        var newsTabID = GetModuleSettings().OpenLinksInPage == "Current" || string.IsNullOrEmpty(GetModuleSettings().OpenLinksInPage) ? TabId : Convert.ToInt32(GetModuleSettings().OpenLinksInPage.Substring(0, GetModuleSettings().OpenLinksInPage.IndexOf("-")));

                                        // With friendly URLs on, the provider builds the URL from
                                        // the tab and a path of segments, with the social key
                                        // added only when one exists. Otherwise NavigateURL builds
                                        // an equivalent query-string link.
                                        if (GetUseFriendlyUrls())
                                        {
                                            authorLink = DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance().FriendlyUrl(new TabController().GetTab(newsTabID, PortalId, false),
                                                                "/ArticleID/" + newsTabID + DnnFriendlyURL.GetDefault(newsPageMode, "News") + (string.IsNullOrEmpty(GetSocialQueryString()) ? "" : "/Key/" + GetSocialQueryString()) + DnnFriendlyURL.Get(20) + dsProfile.Tables[0].Rows[0]["UserID"] + DnnFriendlyURL.Get(21) + StringHelpers.CleanNameForURLQuery(author));
                                        }
                                        else
                                        {
                                            authorLink = Globals.NavigateURL(newsTabID, "", DnnFriendlyURL.GetDefault(newsPageMode, "News"),
                                                GetSocialQueryString(),
                                                DnnFriendlyURL.Get(20) + dsProfile.Tables[0].Rows[0]["UserID"],
                                                DnnFriendlyURL.Get(21) + StringHelpers.CleanNameForURLQuery(author));
                                        }
                                    }
                                    relatedArtHTML = relatedArtHTML.Replace("<{AuthorLinkRelatedArticle}>", authorLink);
                                }
                                else
                                    relatedArtHTML = relatedArtHTML.Replace("<{AuthorLinkRelatedArticle}>", "#");
                                break;
                            case "DetailsPage":
                                var destTabID = TabId;
                                var destModuleId = ModuleId;

                                // WhereToOpenLink is read as "module-tab", so "412-57" opens
                                // module 412 on tab 57. Empty entries are dropped, and fewer than
                                // two parts makes the index throw into the catch.
                                if (!string.IsNullOrEmpty(relatedArticle.WhereToOpenLink))
                                {
                                    var destTabInfo = relatedArticle.WhereToOpenLink.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    destTabID = Convert.ToInt32(destTabInfo[1]);
                                    destModuleId = Convert.ToInt32(destTabInfo[0]);
                                }

                                // The article link is built with the related article's own portal
                                // ID and the social query string.
                                relatedArtHTML = relatedArtHTML.Replace("<{DetailsPageRelatedArticle}>", LanraVexNewsLinkManager.CreateArticleLink(GetUseFriendlyUrls(), 
                                                                                                                                                  PortalId,
                                                                                                                                                  relatedArticle.ArticleID.ToString(),
                                                                                                                                                  relatedArticle.RecurringID,
                                                                                                                                                  relatedArticle.Title,
                                                                                                                                                  relatedArticle.TitleLink,
                                                                                                                                                  relatedArticle.DetailType, relatedArticle.DetailTypeData,
                                                                                                                                                  destModuleId, destTabID,
                                                                                                                                                  GetSocialQueryString(), "", null, relatedArticle.PortalID));
                                break;
                            case "PublishDate":
                                // The publish date is converted from UTC to portal time once, for
                                // both token forms.
                                var publishDate = DateTimeHelper.ConvertDateTimeFromUTC(relatedArticle.PublishDate, PortalSettings, GetDisplayDaylightSavingHours());
                                if (relatedArtHTML.Contains("<{PublishDateRelatedArticle}>"))
                                {
                                    // The plain token gets the long date in the current culture.
                                    relatedArtHTML = relatedArtHTML.Replace("<{PublishDateRelatedArticle}>", publishDate.ToLongDateString());
                                }
                                var publishDateToken = "<{PublishDateRelatedArticle@@";
                                if (relatedArtHTML.Contains(publishDateToken))
                                {
                                    // "<{PublishDateRelatedArticle@@FORMAT]" passes FORMAT to
                                    // DateTime.ToString, so "dd.MM.yyyy" gives day.month.year. An
                                    // invalid format throws FormatException, and the catch then
                                    // returns an empty block.
                                    var format = relatedArtHTML.Substring(relatedArtHTML.IndexOf(publishDateToken) + publishDateToken.Length);
                                    format = format.Substring(0, format.IndexOf("]"));
                                    relatedArtHTML = relatedArtHTML.Replace(publishDateToken + format + "]", publishDate.ToString(format));
                                }
                                break;
                        }
                    }
                    // Each filled article is added on its own line, in the order of the related
                    // list.
                    RelatedNewsHTML.AppendLine(relatedArtHTML);
                }
                // The footer is appended last and may be empty when the template has no footer
                // markers.
                RelatedNewsHTML.AppendLine(footerTemplateHTMLBackup);
                return RelatedNewsHTML.ToString();
            }
            catch (Exception ex)
            {
                // Any failure from template reading, section cutting or token replacement is
                // logged with the module, portal and user context. The inner exception is included
                // only as text.
                EvriRen.Modules.LanraVexNews.Library.Data.DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "BuildRelatedArticlesHtml", UserId, ModuleId, PortalSettings);
                // Returning an empty string lets the page render without the related-articles
                // block instead of failing.
                return string.Empty;
            }
        }
        #endregion
    }
}

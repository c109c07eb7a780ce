/*
 * Replaces the author tokens in an article display template with data from the author's cached
 * profile, or strips every author token when that data cannot be found. ReplaceAuthorTokens works
 * only when the template mentions "[author" in any letter case. It takes the author id from the
 * "authorid" query string, or from the current article's UserID when that parameter is absent. It
 * then checks the author record and the portal user before reading the first profile row. The
 * profile-image token also resizes the image on disk and stores the chosen size in the database,
 * so later requests reuse or redo that work. The method sets the authorInfoLoaded and
 * contactFormLoaded fields when their tokens appear, and AuthorProfileUrl filters the addresses
 * placed in the link tokens.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using DotNetNuke.Entities.Modules;
using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Authors;
using DotNetNuke.Common.Lists;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Edits the template in place through the ref parameter. Once a DNN user is confirmed it
        /// returns early, and every other path ends by removing tokens that start with "[AUTHOR"
        /// and end at "]", in any case. The token checks below use case-sensitive Contains, so only
        /// the lower-case spellings are filled in.
        /// </summary>
        private void ReplaceAuthorTokens(ref String DataTemplateString)
        {
            //Author information, in some cases removed
            //Profile
            if (StringHelpers.Contains(DataTemplateString, "[author", StringComparison.OrdinalIgnoreCase))
            {
                // When the module setting hides author profiles, no lookup happens and all author
                // tokens are stripped.
                if (GetModuleSettings().ShowAuthorsProfile)
                {
                    Int32 authorId;
                    // The query-string value takes priority, and the article is read only when
                    // "authorid" is missing entirely. An authorid that is present but rejected by
                    // the parser does not fall back to the article's user; it goes to the else
                    // branch and strips the tokens.
                    if (StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["authorid"] ?? Convert.ToString(GetCurrentArticle().UserID), out authorId))
                    {
                        // Every later lookup in this method uses the PortalId and UserId of this
                        // record, not the raw parsed id.
                        DataAccess.AuthorInfo newsAuthor = DataAccess.SelectDnnUserId(authorId);
                        if (newsAuthor != null)
                        {
                            // The returned user is used only as a gate. If no DNN user exists for
                            // the record's portal and id, control falls through to the token
                            // removal below.
                            var author = new DotNetNuke.Entities.Users.UserController().GetUser(newsAuthor.PortalId, newsAuthor.UserId);
                            if (author != null)
                            {
                                // Every token below reads column values from row 0 of table 0 of
                                // this cached DataSet.
                                DataSet dsAuthor = edsCacheManager.GetAuthorProfileAndUserInfoFromCache(newsAuthor.UserId, newsAuthor.PortalId);

                                // An empty profile table strips all author tokens instead of
                                // leaving them unfilled.
                                if (dsAuthor.Tables[0].Rows.Count > 0)
                                {
                                    if (DataTemplateString.Contains("[author:displayname]"))
                                    {
                                        // The display name is passed through EncodeText before it
                                        // is inserted into the HTML.
                                        DataTemplateString = DataTemplateString.Replace("[author:displayname]", EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()));
                                    }
                                    if (DataTemplateString.Contains("[author:fullinfo]"))
                                    {
                                        // The flag is set whenever the token is present, even when
                                        // the profile turns out to be empty and the token is
                                        // simply removed.
                                        authorInfoLoaded = true;
                                        String authorProfile = dsAuthor.Tables[0].Rows[0]["Profile"].ToString();
                                        if (!String.IsNullOrEmpty(authorProfile))
                                        {
                                            //Try to put what is in the HTML editor with proper enters
                                            if (GetModuleSettings().AuthorProfileUseHtmlEditor)
                                                authorProfile = this.Server.HtmlDecode(authorProfile);
                                            else
                                            {
                                                // Plain-text profiles are wrapped in paragraphs, and
                                                // each line break (Environment.NewLine or any of the
                                                // three br spellings) becomes a paragraph boundary.
                                                // For example, with "\r\n" as the newline,
                                                // "Hi\r\nBye" becomes "<p>Hi</p><p>Bye</p>".
                                                authorProfile = "<p>" + authorProfile + "</p>";
                                                authorProfile = authorProfile.Replace(Environment.NewLine, "</p><p>")
                                                    .Replace("<br />", "</p><p>")
                                                    .Replace("<br>", "</p><p>")
                                                    .Replace("<br/>", "</p><p>");
                                            }
                                            // The id sent to the modal script and the modal HTML
                                            // comes from the profile row rather than from
                                            // newsAuthor.
                                            Int32 userID = Convert.ToInt32(dsAuthor.Tables[0].Rows[0]["UserID"]);
                                            // Builds an opening anchor whose onclick calls a
                                            // script function named with this module's id as its
                                            // suffix. The call passes the module id, the user id,
                                            // the localized "authorFullInfoTitle" text and 500.
                                            String token = @"<a href='javascript:void();'
                                                onclick=""javascript:openSimpleModalFromIframe_" + base.ModuleId + @"('" + base.ModuleId + @"', '" + userID + @"', '"+Localization.GetString("authorFullInfoTitle", ControlResxFile) +@"', 500);"">";
                                            // The token becomes the anchor, closed immediately,
                                            // followed by the hidden modal markup that holds the
                                            // processed profile.
                                            DataTemplateString = DataTemplateString.Replace("[author:fullinfo]", token + "</a>" + AuthorFullInfo.GenerateFullInfoModalWindowHtml(this.ModuleId, userID, DotNetNuke.Services.Localization.Localization.GetString("authorFullInfoTitle", this.ControlResxFile), authorProfile));
                                        }
                                        else
                                            DataTemplateString = DataTemplateString.Replace("[author:fullinfo]", "");
                                    }

                                    if (DataTemplateString.Contains("[author:profile]"))
                                    {
                                        // Repeats the same profile transformation as the full-info
                                        // token, but inserts the result inline. An empty profile
                                        // replaces the token with an empty string.
                                        String authorProfile = dsAuthor.Tables[0].Rows[0]["Profile"].ToString();
                                        if (!String.IsNullOrEmpty(authorProfile))
                                        {
                                            //Put what is in the HTML editor with proper enters
                                            if (GetModuleSettings().AuthorProfileUseHtmlEditor)
                                                authorProfile = this.Server.HtmlDecode(authorProfile);
                                            else
                                            {
                                                authorProfile = "<p>" + authorProfile + "</p>";
                                                authorProfile = authorProfile.Replace(Environment.NewLine, "</p><p>")
                                                    .Replace("<br />", "</p><p>")
                                                    .Replace("<br>", "</p><p>")
                                                    .Replace("<br/>", "</p><p>");
                                            }
                                        }
                                        // Any copy of the token is replaced, including when the
                                        // profile is empty.
                                        DataTemplateString = DataTemplateString.Replace("[author:profile]", authorProfile);
                                    }
                                    if (DataTemplateString.Contains("[author:createddate]"))
                                    {
                                        // "Created" is treated as UTC and shifted to the portal's
                                        // time zone and daylight-saving hours. ToShortDateString
                                        // then formats it with the current thread culture.
                                        DateTime authorCreatedDate = CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(dsAuthor.Tables[0].Rows[0]["Created"]), PortalSettings, GetDisplayDaylightSavingHours());
                                        DataTemplateString = DataTemplateString.Replace("[author:createddate]", authorCreatedDate.ToShortDateString());
                                    }
                                    if (DataTemplateString.Contains("[author:searchforarticles]"))
                                    {
                                        // Links to the author's RSS address, which
                                        // LanraVexNewsLinkManager builds from the user id, display
                                        // name, friendly-URL choice, page, module, social query
                                        // string and locale. The link text is the encoded display
                                        // name.
                                        DataTemplateString = DataTemplateString.Replace("[author:searchforarticles]", "<a href=\""
                                            + LanraVexNewsLinkManager.AuthorRSSUrl(
                                                Convert.ToInt32(dsAuthor.Tables[0].Rows[0]["UserId"]),
                                                dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString(),
                                                GetUseFriendlyUrls(),
                                                this.PortalId,
                                                this.TabId,
                                                this.ModuleId,
                                                GetSocialQueryString(),
                                                LocaleCode)
                                                + "\">" + EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()) + "</a>");
                                    }
                                    if (DataTemplateString.Contains("[author:contact]"))
                                    {
                                        // The flag is set before the replacement, so it is true
                                        // whenever the token exists.
                                        contactFormLoaded = true;
                                        // Only an opening anchor is inserted. The author's email
                                        // is encrypted by StringHelpers.Encryption and
                                        // Base64-encoded before it goes into the script call,
                                        // together with two localized subjects and the contact
                                        // panel's client id.
                                        DataTemplateString = DataTemplateString.Replace("[author:contact]", " <a href=\"javascript:openSimpleModalFromIframe_" + base.ModuleId + @"('" + Convert.ToBase64String(StringHelpers.Encryption(dsAuthor.Tables[0].Rows[0]["Email"].ToString(), "CONTACT_ENCRYPTION_KEY_PLACEHOLDER")) + @"', '" + Localization.GetString("ContactSubject", MainControlResxFile) + @"', " + pnlContactForm.ClientID + @", '" + Localization.GetString("ContactSubject", ControlResxFile) + @"', 500);"">");
                                    }

                                    String SourceImageRelativePath;
                                    Int32 ProfileImageWidth;
                                    Int32 ProfileImageHeight;
                                    // "tofit" is the default resizing mode. A token without
                                    // "resizing=" keeps proportional resizing.
                                    String ProfileImageResizing = "tofit";
                                    if (DataTemplateString.Contains("[author:profileimage:"))
                                    {
                                        // Only the first profile-image token is parsed. It runs
                                        // from "[author:profileimage:" up to the first "]" after
                                        // it.
                                        String profileImageToken = DataTemplateString.Substring(DataTemplateString.IndexOf("[author:profileimage:"));
                                        // Example:
                                        // "[author:profileimage:width=80:height=60:resizing=tocrop]"
                                        // is kept whole as the token to replace.
                                        profileImageToken = profileImageToken.Substring(0, profileImageToken.IndexOf(']') + 1);

                                        ProfileImageResizing = "tofit";
                                        // A stored image path of three characters or fewer counts
                                        // as no image, and the token is removed.
                                        if (dsAuthor.Tables[0].Rows[0]["ProfileImage"].ToString().Length > 3)
                                        {

                                            // These 100 by 100 defaults apply to any dimension the
                                            // token leaves out.
                                            ProfileImageWidth = 100;
                                            ProfileImageHeight = 100;

                                            if (profileImageToken.Contains("width="))
                                            {
                                                // The value runs from just after "width=" to the
                                                // next colon, so width must be followed by a colon
                                                // inside the token. In the example token this yields
                                                // "80", and Convert.ToInt32 throws on anything
                                                // non-numeric.
                                                String WidthString = profileImageToken.Substring(profileImageToken.IndexOf("width=") + 6);
                                                WidthString = WidthString.Substring(0, WidthString.IndexOf(':'));
                                                ProfileImageWidth = Convert.ToInt32(WidthString);
                                            }

                                            if (profileImageToken.Contains("height="))
                                            {
                                                // The same rule applies to height: from
                                                // "60:resizing=tocrop]" this yields 60.
                                                String HeightString = profileImageToken.Substring(profileImageToken.IndexOf("height=") + 7);
                                                HeightString = HeightString.Substring(0, HeightString.IndexOf(':'));
                                                ProfileImageHeight = Convert.ToInt32(HeightString);
                                            }

                                            if (profileImageToken.Contains("resizing="))
                                            {
                                                // The resizing value runs up to "]", so it must be
                                                // the last parameter. "tocrop]" yields "tocrop", and
                                                // any value other than "tofit" is resized with
                                                // cropping below.
                                                ProfileImageResizing = profileImageToken.Substring(profileImageToken.IndexOf("resizing=") + 9);
                                                ProfileImageResizing = ProfileImageResizing.Substring(0, ProfileImageResizing.IndexOf("]"));
                                            }

                                            // SharingInfo is built once per portal id and cached
                                            // in sharingInfoByArticle for later calls.
                                            if (!sharingInfoByArticle.ContainsKey(newsAuthor.PortalId))
                                                sharingInfoByArticle.Add(newsAuthor.PortalId, new EvriRen.Modules.LanraVexNews.Common.View.SharingInfo(newsAuthor.PortalId, this.Request.ApplicationPath));
                                            EvriRen.Modules.LanraVexNews.Common.View.SharingInfo sharingInfo = sharingInfoByArticle[newsAuthor.PortalId];

                                            SourceImageRelativePath = dsAuthor.Tables[0].Rows[0]["ProfileImage"].ToString();

                                            // The stored record shows whether a resized copy
                                            // already exists for this portal, user, module and
                                            // image type, and at what size and mode.
                                            AuthorProfileImage imageInfo = DataAccess.GetAuthorProfileImageInfo(this.PortalId, newsAuthor.UserId, this.ModuleId, ArticleProfileImageType.profileimage);

                                            // With no record yet, the image is resized into the
                                            // author's folder and a record is inserted. Resize
                                            // errors are swallowed, so the record is still saved
                                            // with Created set to true.
                                            if (imageInfo == null) //Create the resized image record
                                            {
                                                //Resize the profile image into the author's folder
                                                try
                                                {
                                                    // "tofit" keeps proportions within the box. Any
                                                    // other mode uses SmartResizeAndCrop with the
                                                    // module's crop mode, and both paths use the
                                                    // module's JPEG quality setting.
                                                    if (ProfileImageResizing == "tofit")
                                                        NewsData.ProportionalyResizeImage(
                                                                    sharingInfo.portalInfo.HomeDirectoryMapPath,
                                                                    sharingInfo.HomeDirectory,
                                                                    SourceImageRelativePath,
                                                                    ProfileImageWidth,
                                                                    ProfileImageHeight,
                                                                    "authors/" + newsAuthor.UserId,
                                                                    ModuleId,
                                                                    GetModuleSettings().ArticleImageJpegQuality,
                                                                    "authors", false, 95);
                                                    else
                                                        NewsData.SmartResizeAndCrop(
                                                                    sharingInfo.portalInfo.HomeDirectoryMapPath,
                                                                    sharingInfo.HomeDirectory,
                                                                    SourceImageRelativePath,
                                                                    ProfileImageWidth,
                                                                    ProfileImageHeight,
                                                                    "authors/" + newsAuthor.UserId,
                                                                    ModuleId,
                                                                    GetModuleSettings().ArticleImageJpegQuality,
                                                                    "authors",
                                                                    GetModuleSettings().CropResizeMode, false, 95);
                                                }
                                                catch { }
                                                imageInfo = new AuthorProfileImage() { ModuleID = this.ModuleId, UserID = newsAuthor.UserId, Width = ProfileImageWidth, Height = ProfileImageHeight, Created = true, Resizing = ProfileImageResizing, ProfileImageType = ArticleProfileImageType.profileimage };
                                                DataAccess.InsertUpdateAuthorProfileImage(imageInfo);
                                            }
                                            else if (imageInfo.Width != ProfileImageWidth || imageInfo.Height != ProfileImageHeight || imageInfo.Resizing != ProfileImageResizing)
                                            {
                                                //Delete old file if exist
                                                try
                                                {
                                                    // Removes the copy made at the previously stored
                                                    // size. The folder name joins width and height with
                                                    // no separator, so 80 and 60 give "8060", and crop
                                                    // copies sit under an extra "_crop" suffix. A failed
                                                    // delete is ignored.
                                                    if (imageInfo.Resizing == "tofit")
                                                        File.Delete(Server.MapPath(sharingInfo.HomeDirectory + @"authors/" + newsAuthor.UserId + "/" + imageInfo.Width + imageInfo.Height + "/" + ModuleId.ToString() + "_jpeg/" + SourceImageRelativePath));
                                                    else
                                                        File.Delete(Server.MapPath(sharingInfo.HomeDirectory + @"authors/" + newsAuthor.UserId + "/" + imageInfo.Width + imageInfo.Height + "_crop/" + ModuleId.ToString() + "_jpeg/" + SourceImageRelativePath));
                                                }
                                                catch { }

                                                //Resize new one
                                                try
                                                {
                                                    // Regenerates the image at the size and mode the
                                                    // template now asks for. Failures are swallowed, as
                                                    // in the first-time path.
                                                    if (ProfileImageResizing == "tofit")
                                                        NewsData.ProportionalyResizeImage(sharingInfo.portalInfo.HomeDirectoryMapPath, sharingInfo.HomeDirectory, SourceImageRelativePath, ProfileImageWidth, ProfileImageHeight, "authors/" + newsAuthor.UserId, ModuleId, GetModuleSettings().ArticleImageJpegQuality, "authors", false, 95);
                                                    else
                                                        NewsData.SmartResizeAndCrop(sharingInfo.portalInfo.HomeDirectoryMapPath, sharingInfo.HomeDirectory, SourceImageRelativePath, ProfileImageWidth, ProfileImageHeight, "authors/" + newsAuthor.UserId, ModuleId, GetModuleSettings().ArticleImageJpegQuality, "authors", GetModuleSettings().CropResizeMode, false, 95);
                                                }
                                                catch { }

                                                // The record is overwritten with the new size and
                                                // mode, so the next request with the same token
                                                // skips the resize.
                                                imageInfo = new AuthorProfileImage() { ModuleID = this.ModuleId, UserID = newsAuthor.UserId, Width = ProfileImageWidth, Height = ProfileImageHeight, Created = true, Resizing = ProfileImageResizing, ProfileImageType = ArticleProfileImageType.profileimage };
                                                DataAccess.InsertUpdateAuthorProfileImage(imageInfo);
                                            }

                                            String folderSuffix = "/";
                                            if (ProfileImageResizing == "tocrop")
                                                folderSuffix = "_crop/";

                                            // The src is the home directory plus the path
                                            // NewsData.ResizedImagePath derives from the author
                                            // folder, size, mode flag and source path relative to
                                            // the portal home. The proportional flag is passed
                                            // only for "tofit", and the alt text is the encoded
                                            // display name.
                                            String resizedImageHtml = "<img alt=\"" + EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()) + "\" src=\"" + sharingInfo.HomeDirectory + "/" + NewsData.ResizedImagePath("authors/" + newsAuthor.UserId, ProfileImageWidth, ProfileImageHeight, ProfileImageResizing == "tofit" ? DNNStaticStrings.ProportionalResizeMode : "", ModuleId, "authors", NewsData.RelativeToHome(sharingInfo.HomeDirectory, SourceImageRelativePath)) + "\" />";

                                            // Every identical copy of the parsed token is
                                            // replaced. A second profile-image token with
                                            // different parameters would be left in the template.
                                            DataTemplateString = DataTemplateString.Replace(profileImageToken, resizedImageHtml);
                                            dsAuthor.Dispose();
                                        }
                                        else
                                        {
                                            // Without an image, the exact parsed token is removed.
                                            DataTemplateString = DataTemplateString.Replace(profileImageToken, "");
                                        }
                                    }

                                    if (DataTemplateString.Contains("[author:facebooklink]"))
                                    {
                                        // An address rejected by AuthorProfileUrl becomes an empty
                                        // string, and the token is then removed. Otherwise an
                                        // opening anchor to the encoded address, opening in a new
                                        // window, takes its place.
                                        if (!String.IsNullOrEmpty(AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["FacebookURL"].ToString())))
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:facebooklink]", "<a href=\"" + AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["FacebookURL"].ToString()) + "\" target=\"_blank\">");
                                            DataTemplateString = DataTemplateString.Replace("[author:facebooklink]", dsAuthor.Tables[0].Rows[0]["FacebookURL"].ToString());
                                        }
                                        else
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:facebooklink]", "");
                                            DataTemplateString = DataTemplateString.Replace("[author:facebooklink]", "");
                                        }
                                    }
                                    // Twitter uses the same pattern as the Facebook token, reading
                                    // the TwitterURL column.
                                    if (DataTemplateString.Contains("[author:twitterlink]"))
                                    {
                                        if (!String.IsNullOrEmpty(AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["TwitterURL"].ToString())))
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:twitterlink]", "<a href=\"" + AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["TwitterURL"].ToString()) + "\" target=\"_blank\">");
                                            DataTemplateString = DataTemplateString.Replace("[author:twitterlink]", dsAuthor.Tables[0].Rows[0]["TwitterURL"].ToString());
                                        }
                                        else
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:twitterlink]", "");
                                            DataTemplateString = DataTemplateString.Replace("[author:twitterlink]", "");
                                        }
                                    }
                                    // LinkedIn uses the same pattern, reading the LinkedInURL
                                    // column.
                                    if (DataTemplateString.Contains("[author:linkedinlink]"))
                                    {
                                        if (!String.IsNullOrEmpty(AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["LinkedInURL"].ToString())))
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:linkedinlink]", "<a href=\"" + AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["LinkedInURL"].ToString()) + "\" target=\"_blank\">");
                                            DataTemplateString = DataTemplateString.Replace("[author:linkedinlink]", dsAuthor.Tables[0].Rows[0]["LinkedInURL"].ToString());
                                        }
                                        else
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:linkedinlink]", "");
                                            DataTemplateString = DataTemplateString.Replace("[author:linkedinlink]", "");
                                        }
                                    }
                                    // The generic social link uses the same pattern, reading the
                                    // SocialURL column.
                                    if (DataTemplateString.Contains("[author:sociallink]"))
                                    {
                                        if (!String.IsNullOrEmpty(AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["SocialURL"].ToString())))
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:sociallink]", "<a href=\"" + AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["SocialURL"].ToString()) + "\" target=\"_blank\">");
                                            DataTemplateString = DataTemplateString.Replace("[author:sociallink]", dsAuthor.Tables[0].Rows[0]["SocialURL"].ToString());
                                        }
                                        else
                                        {
                                            DataTemplateString = DataTemplateString.Replace("[author:sociallink]", "");
                                            DataTemplateString = DataTemplateString.Replace("[author:sociallink]", "");
                                        }
                                    }
                                    // Both website tokens share one URL and one anchor. The first
                                    // token gets the full anchor HTML and the nofollow variant
                                    // gets only the URL.
                                    if (DataTemplateString.Contains("[author:websitelink]") || DataTemplateString.Contains("[author:websitelinknofollow]"))
                                    {
                                        String authorWebsiteContentHtml = dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString();
                                        String authorWebsiteUrl = dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString();
                                        // The column's string form is compared with "True", so the
                                        // author's own site is used only when that flag is set.
                                        if (dsAuthor.Tables[0].Rows[0]["WebsiteUseDefaultPage"].ToString() == "True")
                                        {
                                            // The address passes the same filter as the social
                                            // links, so a rejected website yields an anchor with
                                            // an empty href.
                                            authorWebsiteUrl = AuthorProfileUrl(dsAuthor.Tables[0].Rows[0]["Website"].ToString());
                                            authorWebsiteContentHtml = "<a href=\"" + authorWebsiteUrl + "\" target=\"_blank\">" + EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()) + "</a>";
                                        }
                                        else
                                        {
                                            // With "Current", the link targets this module
                                            // instance; any other value, including an empty one,
                                            // uses "NEW".
                                            String targetTab = GetModuleSettings().OpenLinksInPage == "Current" ? ModuleId.ToString() : "NEW";
                                            // Any setting other than "Current" or empty must start
                                            // with a tab id followed by "-". For example,
                                            // "57-News" sends the link to tab 57, while an empty
                                            // setting keeps the current tab.
                                            Int32 tabId = GetModuleSettings().OpenLinksInPage == "Current" || string.IsNullOrEmpty(GetModuleSettings().OpenLinksInPage) ? TabId : Convert.ToInt32(GetModuleSettings().OpenLinksInPage.Substring(0, GetModuleSettings().OpenLinksInPage.IndexOf("-")));
                                            if (GetUseFriendlyUrls())
                                            {
                                                // Example: tab 57, target "NEW", no social query and
                                                // user 12 give a path like
                                                // "/settings/author-57/mid-NEW/authorid-12/authorname-…",
                                                // with the name cleaned for URLs.
                                                authorWebsiteUrl = DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance().FriendlyUrl(new DotNetNuke.Entities.Tabs.TabController().GetTab(tabId, this.PortalId, false), "/settings/author-" + tabId.ToString() + "/mid-" + targetTab + (String.IsNullOrEmpty(GetSocialQueryString()) ? "" : "/cat-" + GetSocialQueryString()) + "/authorid-" + dsAuthor.Tables[0].Rows[0]["UserId"].ToString() + "/authorname-" + StringHelpers.CleanNameForURLQuery(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()));
                                                authorWebsiteContentHtml = "<a href=\"" + authorWebsiteUrl + "\" target=\"_blank\">" + EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()) + "</a>";
                                            }
                                            else
                                            {
                                                // This builds the same parameters as the friendly
                                                // path, but as query-string pairs through DNN's
                                                // NavigateURL. The "cat" pair is empty when there is
                                                // no social query.
                                                authorWebsiteUrl = DotNetNuke.Common.Globals.NavigateURL(tabId, "", "mid=" + targetTab, (String.IsNullOrEmpty(GetSocialQueryString()) ? "" : "cat=" + GetSocialQueryString()), "authorid=" + dsAuthor.Tables[0].Rows[0]["UserId"].ToString(), "authorname=" + StringHelpers.CleanNameForURLQuery(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()));
                                                authorWebsiteContentHtml = "<a href=\"" + authorWebsiteUrl + "\" target=\"_blank\">" + EncodeText(dsAuthor.Tables[0].Rows[0]["UserDisplayName"].ToString()) + "</a>";
                                            }

                                        }
                                        DataTemplateString = DataTemplateString.Replace("[author:websitelink]", authorWebsiteContentHtml);
                                        DataTemplateString = DataTemplateString.Replace("[author:websitelinknofollow]", authorWebsiteUrl);
                                    }
                                }
                                else
                                {
                                    // The profile row is missing even though the user exists, so
                                    // the tokens are stripped.
                                    StringHelpers.RemovePartTokensCaseInsensitive("[AUTHOR", "]", ref DataTemplateString);
                                }
                                dsAuthor.Dispose();
                                // Returning here skips the fallback removal below, which is
                                // reached only when the author record or the DNN user is missing.
                                return;
                            }
                        }
                        //Remove tokens
                        StringHelpers.RemovePartTokensCaseInsensitive("[AUTHOR", "]", ref DataTemplateString);
                        return;
                    }
                    else
                        StringHelpers.RemovePartTokensCaseInsensitive("[AUTHOR", "]", ref DataTemplateString);
                }
                else
                {
                    //Remove tokens
                    StringHelpers.RemovePartTokensCaseInsensitive("[AUTHOR", "]", ref DataTemplateString);
                }
            }
        }

        /// <summary>A profile's web address made safe for a link: encoded, and empty unless it is http(s) or has no scheme.</summary>
        private static string AuthorProfileUrl(string url)
        {
            return Regex.IsMatch(url, "^(https?:|[^:/?#]*([/?#]|$))", RegexOptions.IgnoreCase) ? EncodeText(url) : string.Empty;
        }
    }
}

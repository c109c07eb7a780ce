/*
 * Renders the links attached to a news article as an HTML fragment by filling a template once per
 * link. The link list is looked up in a cache keyed by portal, article, module and locale; on a
 * miss it is read from the database and then cached. The template is cut into four sections: a
 * header, a generic link row, a document row for links that point at other articles, and a footer.
 * The field token names inside the two row sections are collected before any link is processed.
 * Each link then takes one of two paths: document links read their target article's stored XML to
 * fill article fields and a resized image, while other links fill title, description, URL and
 * target and then resolve conditional target expressions. Any exception that escapes these steps
 * is logged, and the whole call returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common.Utilities;
using System.Data;
using DotNetNuke.Entities.Tabs;
using Newtonsoft.Json.Linq;
using EvriRen.Modules.LanraVexNews.Tokens;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.Library;
using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
 		/// <summary>
 		/// Returns the header, one rendered row per link and the footer, each followed by a line
 		/// break, or an empty string when there are no links or anything throws. TemplateFolder and
 		/// SelectedTemplate are concatenated as they are before Server.MapPath, so the folder value
 		/// must carry its own trailing separator. When ForceDefaultTemplate is true, both are
 		/// ignored.
 		/// </summary>
 		private string RenderArticleLinks(Article article, string TemplateFolder, string SelectedTemplate, bool ForceDefaultTemplate)
        {
            // The key joins the cache prefix, portal id, the id returned by GetCurrentArticle(),
            // module id and locale, so each article, module instance and language keeps its own
            // list. The database query below uses the article argument's id instead.
            string cachekey = DNNStaticStrings._cacheKey + PortalId.ToString() + "_links_" + GetCurrentArticle().ArticleID.ToString() + "_" + ModuleId.ToString() + "_" + GetCurrentLocale();

            // The 'as' cast turns a missing entry, or an entry of another type, into null, and
            // both lead to a fresh database read.
            List<LinkView> links = DotNetNuke.Common.Utilities.DataCache.GetCache(cachekey) as List<LinkView>;
            if (links == null)
            {
                // The query receives the viewer's user id and the category visibility flags from
                // permissions and module settings. It also receives whether the viewer is a
                // superuser or holds the portal administrator role, the permission and article
                // sources, and the locale.
                links = NewsLinksDB.GetArticleLinks(article.ArticleID, article.PortalID, ModuleId, UserId,
                                                    GetPermissions().ShowAllCategories,
                                 (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName)),
                                 GetModuleSettings().PermissionsPMSource, GetCurrentLocale(), GetModuleSettings().ShowAllCategories, GetModuleSettings().ArticlePMSource);
                // The list goes to SetCache even when it is empty, so while that entry is kept, an
                // article without links also skips the database on later calls.
                edsCacheManager.SetCache(cachekey, links);
            }
            // This check comes before the template is read, so no file access or parsing happens
            // for an article without links, and neither the header nor the footer is emitted.
            if (links.Count == 0) return string.Empty;
            // Everything from reading the template through rendering the rows runs inside this
            // try. A malformed template, unparsable stored XML or a missing required attribute on
            // any one link therefore drops the whole list, not just that row.
            try
            {
                string StrResultHtml = string.Empty;
                // The forced default and the fallback used for an empty file are two different
                // template constants.
                if (ForceDefaultTemplate)
                {
                    StrResultHtml = TokenStrings.FriendlyURLDefaultTemplateHTML;
                }
                else
                {
                    StrResultHtml = FileHelper.ReadFile(Server.MapPath(TemplateFolder + SelectedTemplate));
                    // A template file that reads back as null or empty is replaced by the built-in
                    // fallback template.
                    if (string.IsNullOrEmpty(StrResultHtml)) StrResultHtml = TokenStrings.FriendlyURLFallbackTemplateHTML;
                }
                string StrDocumentTemplatePart1Html = string.Empty;
                string StrDocumentTemplatePart2Html = string.Empty;
                string StrImageTemplatePart1Html = string.Empty;
                string StrPageTemplatePart1Html = string.Empty;
                // Static localization keys are resolved before the sections are cut out, so
                // localized text is already in place in every row template and in the header and
                // footer.
                StrResultHtml = StringHelpers.TemplateReplaceStaticLocalizations(StrResultHtml, ControlResxFile);
                int strStart = 0;
                // A section needs both its start and its stop marker; if either is missing, the
                // section stays empty and renders nothing. The content begins a fixed 21
                // characters past the start marker's index and ends at the stop marker's index.
                // For a start marker at 100 and a stop marker at 180, the header is the 59
                // characters from 121 to 179. A stop marker placed before start plus offset gives
                // a negative length, which throws into the outer handler.
                if (StrResultHtml.Contains(TokenStrings.START_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token) && StrResultHtml.Contains(TokenStrings.STOP_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token))
                {
                    strStart = StrResultHtml.IndexOf(TokenStrings.START_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token) + 21;
                    StrDocumentTemplatePart1Html = StrResultHtml.Substring(strStart, StrResultHtml.IndexOf(TokenStrings.STOP_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token) - strStart);
                }
                // Same extraction with an offset of 19, for the generic row that every
                // non-document link uses. Only the first occurrence of each marker counts.
                if (StrResultHtml.Contains(TokenStrings.START_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token) && StrResultHtml.Contains(TokenStrings.STOP_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token))
                {
                    strStart = StrResultHtml.IndexOf(TokenStrings.START_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token) + 19;
                    StrDocumentTemplatePart2Html = StrResultHtml.Substring(strStart, StrResultHtml.IndexOf(TokenStrings.STOP_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token) - strStart);
                }
                // Same extraction with an offset of 30, for the document row. When this row is
                // empty, Document links fall back to the generic row.
                if (StrResultHtml.Contains(TokenStrings.START_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token) && StrResultHtml.Contains(TokenStrings.STOP_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token))
                {
                    strStart = StrResultHtml.IndexOf(TokenStrings.START_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token) + 30;
                    StrImageTemplatePart1Html = StrResultHtml.Substring(strStart, StrResultHtml.IndexOf(TokenStrings.STOP_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token) - strStart);
                }
                // Same extraction with an offset of 21, for the footer that is appended after all
                // rows.
                if (StrResultHtml.Contains(TokenStrings.START_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token) && StrResultHtml.Contains(TokenStrings.STOP_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token))
                {
                    strStart = StrResultHtml.IndexOf(TokenStrings.START_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token) + 21;
                    StrPageTemplatePart1Html = StrResultHtml.Substring(strStart, StrResultHtml.IndexOf(TokenStrings.STOP_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token) - strStart);
                }
                // StrResultHtml is now a scratch copy. The removals below change only this copy,
                // and because strings are immutable, StrDocumentTemplatePart2Html keeps every
                // token for the per-link replacement.
                StrResultHtml = StrDocumentTemplatePart2Html;
                List<string> linkTokenNames = new List<string>();
                // A token name starts 18 characters past the token start and runs to the next
                // TokenEnd. For a token start at 40 and the next TokenEnd at 63, the name is the 5
                // characters from 58 to 62.
                strStart = StrResultHtml.IndexOf(TokenStrings.LINK_FIELD_TOKEN_START);
                int strEnd = -1;
                while (strStart != -1)
                {
                    strEnd = StrResultHtml.IndexOf(DNNStaticStrings.TokenEnd, strStart + 18);
                    // A token start with no later TokenEnd ends the scan, so tokens after it are
                    // not collected.
                    if (strEnd == -1) break;
                    linkTokenNames.Add(StrResultHtml.Substring(strStart + 18, strEnd - (strStart + 18)));
                    // Removing the text from the token start up to the TokenEnd shifts the rest of
                    // the string left, so a new search from the same index finds the next
                    // occurrence rather than this one. The TokenEnd itself stays behind. Every
                    // occurrence is recorded, so a repeated name appears more than once in the
                    // list.
                    StrResultHtml = StrResultHtml.Remove(strStart, strEnd - strStart);
                    strStart = StrResultHtml.IndexOf(TokenStrings.LINK_FIELD_TOKEN_START, strStart);
                }
                List<string> documentTokenNames = new List<string>();
                // Document token names are collected only when a document row exists, which
                // matches the condition that sends links to that row. Each name begins 13
                // characters past DOCUMENT_FIELD_TOKEN_START.
                if (!string.IsNullOrEmpty(StrImageTemplatePart1Html))
                {
                    StrResultHtml = StrImageTemplatePart1Html;
                    strStart = StrResultHtml.IndexOf(TokenStrings.DOCUMENT_FIELD_TOKEN_START);
                    strEnd = -1;
                    while (strStart != -1)
                    {
                        strEnd = StrResultHtml.IndexOf(DNNStaticStrings.TokenEnd, strStart + 13);
                        if (strEnd == -1) break;
                        documentTokenNames.Add(StrResultHtml.Substring(strStart + 13, strEnd - (strStart + 13)));
                        StrResultHtml = StrResultHtml.Remove(strStart, strEnd - strStart);
                        strStart = StrResultHtml.IndexOf(TokenStrings.DOCUMENT_FIELD_TOKEN_START, strStart);
                    }
                }
                StringBuilder StrResult = new StringBuilder();
                // The header comes first. Every piece is added with AppendLine, so an empty
                // section still adds a line break.
                StrResult.AppendLine(StrDocumentTemplatePart1Html);
                foreach (LinkView link in links)
                {
                    // Only Document links use the document row, and only when that row exists.
                    // Other link types, and Document links in a template without that row, go
                    // through the generic branch below.
                    if (!string.IsNullOrEmpty(StrImageTemplatePart1Html) && link.Type == LinkType.Document)
                    {
                        StrResultHtml = StrImageTemplatePart1Html;
                        // When the stored XML is empty, the raw document row, with its tokens, is
                        // appended unchanged for this link.
                        if (!string.IsNullOrEmpty(link.ExistingArticleDataXml))
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            // Setting the resolver to null stops LoadXml from fetching external
                            // DTDs or entities referenced in the stored XML. Unlike the generic
                            // branch, a parse failure here has no local catch and reaches the
                            // outer handler.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(link.ExistingArticleDataXml);
                            XmlNode xmlNode = xmlDoc.DocumentElement;
                            // The article data comes from the attributes of the single node at
                            // ArticleNodePath. Without that node, the row is appended with its
                            // tokens untouched.
                            XmlNode NodeToProcess = xmlNode.SelectSingleNode(DNNStaticStrings.ArticleNodePath);
                            if (NodeToProcess != null)
                            {
                                string imageUrl = string.Empty;
                                string imgsrc = string.Empty;
                                if (NodeToProcess.Attributes[DNNStaticStrings.ImgAttrib_Src] != null) imgsrc = NodeToProcess.Attributes[DNNStaticStrings.ImgAttrib_Src].Value;
                                // With no image source, the image block from
                                // IMAGE_IN_DOCUMENT_OPEN_TAG through its close tag is cut out. Any
                                // leftover image tokens and close tags are then stripped, so no
                                // image markup is left behind.
                                if (string.IsNullOrEmpty(imgsrc))
                                {
                                    string startTag = TokenStrings.IMAGE_IN_DOCUMENT_OPEN_TAG;
                                    string endTag = TokenStrings.IMAGE_IN_DOCUMENT_CLOSE_TAG;
                                    strStart = StrResultHtml.IndexOf(startTag);
                                    strEnd = -1;
                                    if (strStart != -1)
                                    {
                                        strEnd = StrResultHtml.IndexOf(endTag, strStart + startTag.Length);
                                        // The removed length includes the close tag. For an open
                                        // tag at 10 and a 6-character close tag found at 50, the
                                        // 46 characters from index 10 are removed. When no close
                                        // tag follows, nothing is removed and only the
                                        // replacements below apply.
                                        if (strEnd != -1) StrResultHtml = StrResultHtml.Remove(strStart, strEnd + endTag.Length - strStart);
                                    }
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.EDD_IMAGE_IN_DOCUMENT_0_Token, string.Empty);
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.IMAGE_IN_DOCUMENT_CLOSE_TAG, string.Empty);
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.EDD_IMAGE_IN_DOCUMENT_SIZED_0_Token, string.Empty);
                                }
                                else
                                {
                                    // With an image source, the unsized image token and the text
                                    // after it up to the close tag are removed instead. The
                                    // wrapper tags are dropped while their content stays, which
                                    // leaves the sized image token to be filled.
                                    string startTag = TokenStrings.EDD_IMAGE_IN_DOCUMENT_0_Token;
                                    string endTag = TokenStrings.IMAGE_IN_DOCUMENT_CLOSE_TAG;
                                    strStart = StrResultHtml.IndexOf(startTag);
                                    strEnd = -1;
                                    if (strStart != -1)
                                    {
                                        strEnd = StrResultHtml.IndexOf(endTag, strStart + startTag.Length);
                                        if (strEnd != -1) StrResultHtml = StrResultHtml.Remove(strStart, strEnd + endTag.Length - strStart);
                                    }
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.IMAGE_IN_DOCUMENT_WRAPPER_OPEN_TAG, string.Empty);
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.IMAGE_IN_DOCUMENT_WRAPPER_CLOSE_TAG, string.Empty);
                                    // The per-article image folder is the prefix, the target
                                    // article's id and a slash. The ArticleID attribute is read
                                    // without a null check, so a node without it throws into the
                                    // outer handler.
                                    string documentImagesFolder = string.Concat(DNNStaticStrings.DocumentImagesFolderPrefix, NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_ArticleID].Value, DNNStaticStrings.ForwardSlash);
                                    startTag = TokenStrings.EDD_IMAGE_IN_DOCUMENT_SIZED_START_Token;
                                    endTag = DNNStaticStrings.TokenEnd;
                                    strStart = StrResultHtml.IndexOf(startTag);
                                    strEnd = -1;
                                    // Images are resolved under the home directory of the source
                                    // portal named in the node, which may differ from PortalId.
                                    int sourcePortalId = Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value);
                                    SharingInfo portalInfo = null;
                                    // A SharingInfo is built once per source portal id and kept in
                                    // sharingInfoByArticle. Later links from the same portal reuse
                                    // it instead of constructing it again.
                                    if (!sharingInfoByArticle.ContainsKey(sourcePortalId))
                                    {
                                        sharingInfoByArticle.Add(sourcePortalId, new Common.View.SharingInfo(sourcePortalId, Request.ApplicationPath));
                                    }
                                    portalInfo  = sharingInfoByArticle[sourcePortalId];
                                    if (strStart != -1)
                                    {
                                        strEnd = StrResultHtml.IndexOf(endTag, strStart + startTag.Length);
                                        if (strEnd != -1)
                                        {
                                            string thistoken = StrResultHtml.Substring(strStart, strEnd + endTag.Length - strStart);
                                            // The whole token, TokenEnd included, is kept in
                                            // thistoken for the later Replace; for splitting,
                                            // TokenEnd is dropped and the rest is split on colons.
                                            // At least seven parts are needed, and parts 3 and 5
                                            // must parse as integers to serve as width and height.
                                            // Otherwise the token stays in the row unreplaced.
                                            string[] tokenparts = thistoken.Replace(DNNStaticStrings.TokenEnd, string.Empty).Split(new char[] { ':' });

                                            if (tokenparts.Length >= 7)
                                            {
                                                int ImageWidth = 0;
                                                int ImageHeight = 0;
                                                if (int.TryParse(tokenparts[3], out ImageWidth) && int.TryParse(tokenparts[5], out ImageHeight))
                                                {
                                                    // string.Concat writes width and height back to back
                                                    // with no separator. A width of 200 and a height of
                                                    // 150 put 200150 into the path, followed by the
                                                    // thumb suffix, module id, images folder name and
                                                    // the source file name.
                                                    imageUrl = ResolveUrl(string.Concat(portalInfo.HomeDirectory, DNNStaticStrings.ForwardSlash, documentImagesFolder, ImageWidth, ImageHeight, GetThumbImageSuffix(), ModuleId.ToString(), DNNStaticStrings.ArticleImagesFolderName, imgsrc));
                                                    // The resized file is produced only when nothing
                                                    // exists at the mapped path, so later renders reuse
                                                    // it. Resize failures are swallowed, and the URL is
                                                    // still written even if the file was not created.
                                                    if (!File.Exists(Server.MapPath(imageUrl)))
                                                    {
                                                        try
                                                        {
                                                            // The thumb suffix also selects the resize routine:
                                                            // when it equals ProportionalResizeMode, the image
                                                            // is scaled proportionally; otherwise it goes
                                                            // through SmartResizeAndCrop with the module's crop
                                                            // mode. Both routines receive the physical home
                                                            // directory, the home directory wrapped in slashes,
                                                            // the HTML-decoded source name, the target size, the
                                                            // folder, the module id and the JPEG quality
                                                            // setting.
                                                            if (GetThumbImageSuffix() == DNNStaticStrings.ProportionalResizeMode) 
                                                            {
                                                                NewsData.ProportionalyResizeImage(
                                                                portalInfo.portalInfo.HomeDirectoryMapPath,
                                                                DNNStaticStrings.ForwardSlash +
                                                                portalInfo.HomeDirectory +
                                                                DNNStaticStrings.ForwardSlash,
                                                                HttpUtility.HtmlDecode(imgsrc),
                                                                ImageWidth,
                                                                ImageHeight,
                                                                documentImagesFolder,
                                                                ModuleId,
                                                                GetModuleSettings().ArticleImageJpegQuality,
                                                                DNNStaticStrings.ArticleImagesFolderName,
                                                                false,
                                                                95);
                                                            }
                                                            else
                                                            {
                                                                NewsData.SmartResizeAndCrop(
                                                                portalInfo.portalInfo.HomeDirectoryMapPath,
                                                                DNNStaticStrings.ForwardSlash +
                                                                portalInfo.HomeDirectory +
                                                                DNNStaticStrings.ForwardSlash,
                                                                HttpUtility.HtmlDecode(imgsrc),
                                                                ImageWidth,
                                                                ImageHeight,
                                                                documentImagesFolder,
                                                                ModuleId,
                                                                GetModuleSettings().ArticleImageJpegQuality,
                                                                DNNStaticStrings.ArticleImagesFolderName,
                                                                GetModuleSettings().CropResizeMode,
                                                                false,
                                                                95);
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    // Replace swaps every occurrence of this exact token
                                                    // text, so identical sized tokens all get the same
                                                    // URL. A second sized token with different
                                                    // dimensions is not found in this pass and stays in
                                                    // the row.
                                                    StrResultHtml = StrResultHtml.Replace(thistoken, imageUrl);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a sized token, the module's thumb width and
                                        // height are used, concatenated the same way, and the
                                        // result fills the plain sized token below.
                                        imageUrl = ResolveUrl(string.Concat(portalInfo.HomeDirectory, DNNStaticStrings.ForwardSlash, documentImagesFolder, GetModuleSettings().ThumbImageWidth, GetModuleSettings().ThumbImageHeight, GetThumbImageSuffix(), ModuleId.ToString(), DNNStaticStrings.ArticleImagesFolderName, imgsrc));
                                        if (!File.Exists(Server.MapPath(imageUrl)))
                                        {
                                            try
                                            {
                                                // The same resize selection as for the sized token,
                                                // driven by the module's default thumb dimensions.
                                                if (GetThumbImageSuffix() == DNNStaticStrings.ProportionalResizeMode) 
                                                {
                                                    NewsData.ProportionalyResizeImage(
                                                    portalInfo.portalInfo.HomeDirectoryMapPath,
                                                    DNNStaticStrings.ForwardSlash +
                                                    portalInfo.HomeDirectory +
                                                    DNNStaticStrings.ForwardSlash,
                                                    HttpUtility.HtmlDecode(imgsrc),
                                                    GetModuleSettings().ThumbImageWidth,
                                                    GetModuleSettings().ThumbImageHeight,
                                                    documentImagesFolder,
                                                     ModuleId,
                                                    GetModuleSettings().ArticleImageJpegQuality,
                                                     DNNStaticStrings.ArticleImagesFolderName,
                                                     false,
                                                     95);
                                                }
                                                else
                                                {
                                                     NewsData.SmartResizeAndCrop(
                                                    portalInfo.portalInfo.HomeDirectoryMapPath,
                                                    DNNStaticStrings.ForwardSlash +
                                                    portalInfo.HomeDirectory +
                                                    DNNStaticStrings.ForwardSlash,
                                                    HttpUtility.HtmlDecode(imgsrc),
                                                    GetModuleSettings().ThumbImageWidth,
                                                    GetModuleSettings().ThumbImageHeight,
                                                    documentImagesFolder,
                                                     ModuleId,
                                                    GetModuleSettings().ArticleImageJpegQuality,
                                                     DNNStaticStrings.ArticleImagesFolderName,
                                                     GetModuleSettings().CropResizeMode,
                                                     false,
                                                     95);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    // This runs after both the sized and the unsized handling.
                                    // When a sized token was found, imageUrl already holds the
                                    // resized URL, so the plain token gets that same URL.
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.EDD_IMAGE_IN_DOCUMENT_SIZED_0_Token, imageUrl);
                                }
                                // Each collected document token name is handled in turn. Names
                                // were collected per occurrence, so a repeated name runs its case
                                // again, by which time the plain Replace calls find nothing left.
                                foreach (string token in documentTokenNames)
                                {
                                    switch (token)
                                    {
                                        case DNNStaticStrings.DocumentTokenAttrib_Name:
                                            string TitleOfArticle = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Name] != null) TitleOfArticle = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Name].Value;
                                            // For the length-limited title, the digits between the
                                            // start token and the next TokenEnd are the limit. A
                                            // 40-character title with a limit of 25 goes to
                                            // StringCut with 25; a 20-character title, or a limit
                                            // that is not a number, inserts the full title. Only
                                            // the first such token is read per pass, and a start
                                            // token with no TokenEnd after it makes Substring
                                            // throw into the outer handler.
                                            string startTag = TokenStrings.DOCUMENT_TITLE_WITH_LENGTH_START_Token;
                                            if (StrResultHtml.Contains(startTag))
                                            {
                                                string LengthString = StrResultHtml.Substring(StrResultHtml.IndexOf(startTag) + startTag.Length);
                                                LengthString = LengthString.Substring(0, LengthString.IndexOf(DNNStaticStrings.TokenEnd));
                                                int ShowLength = 0;
                                                if (int.TryParse(LengthString, out ShowLength) && TitleOfArticle.Length > ShowLength)
                                                {
                                                    // Double quotes are escaped in the title in the
                                                    // limited, full and plain forms. Summary, text and
                                                    // content are inserted without this escaping.
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, StringHelpers.StringCut(TitleOfArticle, ShowLength).Replace(DNNStaticStrings.DoubleQuote, DNNStaticStrings.DoubleQuoteEscaped));
                                                }
                                                else
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, TitleOfArticle.Replace(DNNStaticStrings.DoubleQuote, DNNStaticStrings.DoubleQuoteEscaped));
                                                }
                                            }
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_TITLE_START_Token, TitleOfArticle.Replace(DNNStaticStrings.DoubleQuote, DNNStaticStrings.DoubleQuoteEscaped));
                                            break;
                                        case DNNStaticStrings.DocumentTokenAttrib_Description:
                                            string SummaryOfArticle = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Description] != null) SummaryOfArticle = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Description].Value;
                                            // The description attribute gets the same limit
                                            // handling as the title. This case reuses the startTag
                                            // variable declared in the title case, since C# scopes
                                            // it to the whole switch block.
                                            startTag = TokenStrings.DOCUMENT_SUMMARY_WITH_LENGTH_START_Token;
                                            if (StrResultHtml.Contains(startTag))
                                            {
                                                string LengthString = StrResultHtml.Substring(StrResultHtml.IndexOf(startTag) + startTag.Length);
                                                LengthString = LengthString.Substring(0, LengthString.IndexOf(DNNStaticStrings.TokenEnd));
                                                int ShowLength = 0;
                                                if (int.TryParse(LengthString, out ShowLength) && SummaryOfArticle.Length > ShowLength)
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, StringHelpers.StringCut(SummaryOfArticle, ShowLength));
                                                }
                                                else
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, SummaryOfArticle);
                                                }
                                            }
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_SUMMARY_START_Token, SummaryOfArticle);
                                            break;
                                        case DNNStaticStrings.DocumentTokenAttrib_Text:
                                            string TextOfArticle = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Text] != null) TextOfArticle = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Text].Value;
                                            // The text is HTML-decoded, and then its own embedded
                                            // tokens are expanded: document tokens against the
                                            // target article's id and link tokens against the
                                            // current article. This happens before the length
                                            // limit, so the limit counts the expanded characters.
                                            TextOfArticle = HttpUtility.HtmlDecode(TextOfArticle);
                                            TokenReplace.ReplaceDocumentToken(ref TextOfArticle, PortalId, ModuleId, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_ArticleID].Value), _ControlPath, UserId);
                                            TokenReplace.ReplaceLinkToken(ref TextOfArticle, PortalId, ModuleId, TabId, article.ArticleID, _ControlPath, GetCurrentLocale(), GetUseFriendlyUrls());
                                            startTag = TokenStrings.DOCUMENT_TEXT_WITH_LENGTH_START_Token;
                                            if (StrResultHtml.Contains(startTag))
                                            {
                                                string LengthString = StrResultHtml.Substring(StrResultHtml.IndexOf(startTag) + startTag.Length);
                                                LengthString = LengthString.Substring(0, LengthString.IndexOf(DNNStaticStrings.TokenEnd));
                                                int ShowLength = 0;
                                                if (int.TryParse(LengthString, out ShowLength) && TextOfArticle.Length > ShowLength)
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, StringHelpers.StringCut(TextOfArticle, ShowLength));
                                                }
                                                else
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, TextOfArticle);
                                                }
                                            }
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_TEXT_START_Token, TextOfArticle);
                                            break;
                                        case DNNStaticStrings.DocumentTokenAttrib_Content:
                                            string ContentOfArticle = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Content] != null) ContentOfArticle = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Content].Value;
                                            ContentOfArticle = HttpUtility.HtmlDecode(ContentOfArticle);
                                            // Content is cut at the first break marker, so only
                                            // the part before it is shown. It then goes to
                                            // RemoveSingleToken with the embedded token start and
                                            // TokenEnd before the same expansions as the text
                                            // field.
                                            if (ContentOfArticle.Contains(DNNStaticStrings.ContentBreakMarker))
                                            {
                                                ContentOfArticle = ContentOfArticle.Substring(0, ContentOfArticle.IndexOf(DNNStaticStrings.ContentBreakMarker));
                                            }
                                            StringHelpers.RemoveSingleToken(TokenStrings.EMBEDDED_TOKEN_START, DNNStaticStrings.TokenEnd, ref ContentOfArticle);
                                            TokenReplace.ReplaceDocumentToken(ref ContentOfArticle, PortalId, ModuleId, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_ArticleID].Value), _ControlPath, UserId);
                                            TokenReplace.ReplaceLinkToken(ref ContentOfArticle, PortalId, ModuleId, TabId, article.ArticleID, _ControlPath, GetCurrentLocale(), GetUseFriendlyUrls());
                                            startTag = TokenStrings.DOCUMENT_CONTENT_WITH_LENGTH_START_Token;
                                            if (StrResultHtml.Contains(startTag))
                                            {
                                                string LengthString = StrResultHtml.Substring(StrResultHtml.IndexOf(startTag) + startTag.Length);
                                                LengthString = LengthString.Substring(0, LengthString.IndexOf(DNNStaticStrings.TokenEnd));
                                                int ShowLength = 0;
                                                if (int.TryParse(LengthString, out ShowLength) && ContentOfArticle.Length > ShowLength)
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, StringHelpers.StringCut(ContentOfArticle, ShowLength));
                                                }
                                                else
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(startTag + LengthString + DNNStaticStrings.TokenEnd, ContentOfArticle);
                                                }
                                            }
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_CONTENT_START_Token, ContentOfArticle);
                                            break;
                                        case DNNStaticStrings.DocumentTokenAttrib_ImageInDocument:
                                            // Fills the plain sized image token with the URL
                                            // computed above. When the node had no image source,
                                            // imageUrl is empty and that token was already
                                            // stripped.
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.EDD_IMAGE_IN_DOCUMENT_SIZED_0_Token, imageUrl);
                                            break;
                                        case DNNStaticStrings.TimeZoneToken:
                                            // The portal time zone's standard name is always used,
                                            // whatever the date being shown.
                                            StrResultHtml = StrResultHtml.Replace(DNNStaticStrings.ModuleTimezoneToken, PortalSettings.TimeZone.StandardName);
                                            break;
                                        case DNNStaticStrings.AuthorProfileToken:
                                            // Author_UserID stays 0 unless the user id attribute
                                            // parses and LoadUser finds that user in the source
                                            // portal; a zero later suppresses the profile URL. A
                                            // non-empty display name attribute is preferred over
                                            // the user's own DisplayName, and an unknown author
                                            // shows UnknownPerson.
                                            int Author_UserID = 0;
                                            string AuthorDisplayName = string.Empty;
                                            DataSet dsAuthor = new DataSet();
                                            string StrUserID = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_UserID] != null) StrUserID = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_UserID].Value;
                                            if (!string.IsNullOrEmpty(StrUserID) && int.TryParse(StrUserID, out Author_UserID))
                                            {
                                                UserInfo ArticleAuthor = LoadUser(Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value), Author_UserID);
                                                if (ArticleAuthor != null)
                                                {
                                                    dsAuthor = edsCacheManager.GetAuthorProfileAndUserInfoFromCache(ArticleAuthor.UserID, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value));
                                                    if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_AuthorDisplayName] != null)
                                                    {
                                                        if (string.IsNullOrEmpty(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_AuthorDisplayName].Value)) AuthorDisplayName = ArticleAuthor.DisplayName;
                                                        else AuthorDisplayName = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_AuthorDisplayName].Value;

                                                    }
                                                    else AuthorDisplayName = ArticleAuthor.DisplayName;
                                                }
                                                else { Author_UserID = 0; AuthorDisplayName = StandardStrings.UnknownPerson; }
                                            }
                                            else { AuthorDisplayName = StandardStrings.UnknownPerson; }
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_AUTHOR_Token, AuthorDisplayName);
                                            // A profile link needs a known author and at least one
                                            // row in the first table of the cached profile data.
                                            // Otherwise the token becomes EmptySpace.
                                            if (StrResultHtml.Contains(TokenStrings.AUTHOR_PROFILE_URL_Token))
                                            {
                                                if (Author_UserID != 0 && dsAuthor.Tables.Count > 0 && dsAuthor.Tables[0].Rows.Count > 0)
                                                {
                                                    string AuthorUrl = string.Empty;
                                                    // The flag is compared as text with TrueText, so
                                                    // only that exact string selects the stored custom
                                                    // URL.
                                                    if (dsAuthor.Tables[0].Rows[0][DNNStaticStrings.UseCustomUrlField].ToString() == DNNStaticStrings.TrueText)
                                                    {
                                                        AuthorUrl = dsAuthor.Tables[0].Rows[0][DNNStaticStrings.CustomUrlField].ToString();
                                                    }
                                                    else
                                                    {
                                                        // When links open in the current page, the module id
                                                        // goes into the event query and the current tab is
                                                        // used. An empty setting also uses the current tab,
                                                        // but with no module id. Any other value must start
                                                        // with a tab id before HyphenSeparator, so a leading
                                                        // 57 targets tab 57; a value without the separator
                                                        // makes Substring throw into the outer handler.
                                                        string LinktargetString = GetModuleSettings().OpenLinksInPage == DNNStaticStrings.CurrentPageValue ? ModuleId.ToString() : string.Empty;
                                                        int detailTabID = GetModuleSettings().OpenLinksInPage == DNNStaticStrings.CurrentPageValue || string.IsNullOrEmpty(GetModuleSettings().OpenLinksInPage) ? TabId : Convert.ToInt32(GetModuleSettings().OpenLinksInPage.Substring(0, GetModuleSettings().OpenLinksInPage.IndexOf(DNNStaticStrings.HyphenSeparator)));
                                                        if (GetUseFriendlyUrls())
                                                        {
                                                            DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider _urlProvider = DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance();
                                                            TabInfo targetTab = new TabController().GetTab(detailTabID, PortalId, false);
                                                            // With friendly URLs, the target tab is loaded and
                                                            // the query is built by concatenation: tab id,
                                                            // event, the social query prefixed with Ampersand
                                                            // only when it is non-empty, the profile id from the
                                                            // row and the author name cleaned for URLs.
                                                            AuthorUrl = _urlProvider.FriendlyUrl(targetTab, DNNStaticStrings.TabIdQuery + detailTabID.ToString() + DNNStaticStrings.AndEventQuery + LinktargetString + (string.IsNullOrEmpty(GetSocialQueryString()) ? "" : DNNStaticStrings.Ampersand + GetSocialQueryString()) + DNNStaticStrings.AndAuthorIdQuery + dsAuthor.Tables[0].Rows[0][DNNStaticStrings.UserProfileIDField].ToString() + DNNStaticStrings.AndAuthorNameQuery + StringHelpers.CleanNameForURLQuery(AuthorDisplayName));
                                                        }
                                                        else
                                                        {
                                                            // Without friendly URLs, NavigateURL receives the
                                                            // same pieces as separate query parameters.
                                                            AuthorUrl = DotNetNuke.Common.Globals.NavigateURL(detailTabID, "", DNNStaticStrings.EventQuery + LinktargetString, GetSocialQueryString(), DNNStaticStrings.AuthorIdQuery + dsAuthor.Tables[0].Rows[0][DNNStaticStrings.UserProfileIDField].ToString(), DNNStaticStrings.AuthorNameQuery + StringHelpers.CleanNameForURLQuery(AuthorDisplayName));
                                                        }
                                                    }
                                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.AUTHOR_PROFILE_URL_Token, AuthorUrl);
                                                }
                                                else
                                                {
                                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.AUTHOR_PROFILE_URL_Token, TokenStrings.EmptySpace);
                                                }
                                            }
                                            break;
                                        case DNNStaticStrings.DocumentLinkToken:
                                            // The defaults are this tab and this module. A
                                            // non-empty source attribute is split on
                                            // HyphenSeparator with empty parts dropped; the first
                                            // part is the module id and the second the tab id, so
                                            // parts 12 and 34 give module 12 on tab 34. Fewer than
                                            // two parts throws into the outer handler.
                                            int moduletabid = TabId;
                                            int modid = ModuleId;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_TabIDAndModuleID] != null && !string.IsNullOrEmpty(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_TabIDAndModuleID].Value))
                                            {
                                                string[] array = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_TabIDAndModuleID].Value.Split(DNNStaticStrings.HyphenSeparator.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                                                moduletabid = Convert.ToInt32(array[1]);
                                                modid = Convert.ToInt32(array[0]);
                                            }
                                            // The name, title link, detail type and detail data
                                            // attributes are read without null checks, so each
                                            // must be present on the node for this token to
                                            // render.
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.DOCUMENT_LINKED_FROM_ARTICLE_Token,
                                                LanraVexNewsLinkManager.CreateArticleLink(
                                                GetUseFriendlyUrls(),
                                                PortalId,
                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_ArticleID].Value,
                                                null,
                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Name].Value,
                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_TitleLink].Value,
                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailType].Value,
                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailTypeData].Value,
                                                modid, moduletabid, GetSocialQueryString(), "", null, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value)));
                                            break;
                                        case DNNStaticStrings.DocumentTokenAttrib_Created:
                                            string StrCreatedDate = string.Empty;
                                            if (NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Created] != null) StrCreatedDate = NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Created].Value;
                                            // A missing created attribute leaves an empty string,
                                            // which Convert.ToDateTime rejects, and the outer
                                            // handler then drops the whole list. The parsed value
                                            // goes through ConvertDateTimeFromUTC with the portal
                                            // settings and the daylight flag.
                                            DateTime ArticleCreatedDate = DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(StrCreatedDate), PortalSettings, GetDisplayDaylightSavingHours());
                                            if (StrResultHtml.Contains(DNNStaticStrings.DocumentDateToken))
                                            {
                                                // ToLongDateString formats with the current thread's
                                                // culture.
                                                StrResultHtml = StrResultHtml.Replace(DNNStaticStrings.DocumentDateToken, ArticleCreatedDate.ToLongDateString());
                                            }
                                            startTag = TokenStrings.DOCUMENT_DATE_START_Token;
                                            if (StrResultHtml.Contains(startTag))
                                            {
                                                // The custom date token carries its own format
                                                // string between the start token and TokenEnd, and
                                                // that string is passed straight to
                                                // DateTime.ToString. Only the first such token is
                                                // handled per pass.
                                                string customformat = StrResultHtml.Substring(StrResultHtml.IndexOf(startTag) + startTag.Length);
                                                customformat = customformat.Substring(0, customformat.IndexOf(DNNStaticStrings.TokenEnd));
                                                StrResultHtml = StrResultHtml.Replace(startTag + customformat + DNNStaticStrings.TokenEnd, ArticleCreatedDate.ToString(customformat));
                                            }
                                            break;
                                        case DNNStaticStrings.LinkTargetToken:
                                            // Document rows use the article link target token,
                                            // which is a different constant from the generic row's
                                            // target token.
                                            StrResultHtml = StrResultHtml.Replace(TokenStrings.ARTICLE_LINK_TARGET_Token, link.Target.ToString());
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The row template is restored for each link. The conditional expressions
                        // are parsed from this unmodified copy before any field is replaced, so
                        // their token text still matches the row.
                        StrResultHtml = StrDocumentTemplatePart2Html;
                        TokenExpressions linkExpressions = new TokenExpressions(StrResultHtml, TokenStrings.START_DIRECTIVE_TOKEN, TokenStrings.STOP_DIRECTIVE_ALTERNATE_TOKEN);
                        foreach (string token in linkTokenNames)
                        {
                            switch (token)
                            {
                                case DNNStaticStrings.DocumentTokenAttrib_Name:
                                    // An empty title falls back by link type. URL links show
                                    // protocol, SlashSlash and address; Page links show
                                    // NavigateURL of the tab, or EmptySpace when there is no tab;
                                    // Document links show an article link built from the stored
                                    // XML. Any other type leaves the title empty.
                                    if (string.IsNullOrEmpty(link.Title))
                                    {
                                        string title = string.Empty;
                                        switch (link.Type)
                                        {
                                            case LinkType.URL:
                                                title = string.Concat(link.Protocol, DNNStaticStrings.SlashSlash, link.URL); break;
                                            case LinkType.Page:

                                                title = link.TabID == null ? TokenStrings.EmptySpace : DotNetNuke.Common.Globals.NavigateURL(link.TabID.Value); break;
                                            case LinkType.Document:
                                                // Errors while loading the XML or building the link
                                                // are swallowed here and leave the value empty,
                                                // unlike the document row path.
                                                try
                                                {
                                                    if (!string.IsNullOrEmpty(link.ExistingArticleDataXml))
                                                    {
                                                        XmlDocument xmlDoc = new XmlDocument();
                                                        xmlDoc.XmlResolver = null;
                                                        xmlDoc.LoadXml(link.ExistingArticleDataXml);
                                                        XmlNode xmlNode = xmlDoc.DocumentElement;
                                                        XmlNode NodeToProcess = xmlNode.SelectSingleNode(DNNStaticStrings.ArticleNodePath);
                                                        if (NodeToProcess != null)
                                                        {
                                                             // Unlike the document row, this link is built with
                                                             // the current module and tab and no social query
                                                             // string, and its article id comes from the link
                                                             // record rather than the node.
                                                             title = LanraVexNewsLinkManager.CreateArticleLink(
                                                                GetUseFriendlyUrls(),
                                                                PortalId,
                                                                link.ArticleID.ToString(),
                                                                null,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Name].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_TitleLink].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailType].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailTypeData].Value,
                                                                ModuleId, TabId, "", "", null, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value));
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                break;
                                        }
                                        StrResultHtml = StrResultHtml.Replace(TokenStrings.LINK_TITLE_START_Token, title); 
                                    }
                                    else
                                    {
                                        StrResultHtml = StrResultHtml.Replace(TokenStrings.LINK_TITLE_START_Token, link.Title);
                                    }
                                    break;
                                case DNNStaticStrings.LinkDescriptionAttrib_Name:
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.LINK_DESCRIPTION_START_Token, link.Description);
                                    break;
                                case DNNStaticStrings.LinkURLAttrib_Name:
                                    // The URL field follows the same per-type rules as the title
                                    // fallback, and it is always computed from the type, whatever
                                    // the link's stored title.
                                    string location = string.Empty;
                                    switch (link.Type)
                                    {
                                        case LinkType.URL:
                                            location = string.Concat(link.Protocol, DNNStaticStrings.SlashSlash, link.URL); break;
                                        case LinkType.Page:
                                            location = link.TabID == null ? TokenStrings.EmptySpace : DotNetNuke.Common.Globals.NavigateURL(link.TabID.Value); break;
                                        case LinkType.Document:
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(link.ExistingArticleDataXml))
                                                {
                                                    XmlDocument xmlDoc = new XmlDocument();
                                                    xmlDoc.XmlResolver = null;
                                                    xmlDoc.LoadXml(link.ExistingArticleDataXml);
                                                    XmlNode xmlNode = xmlDoc.DocumentElement;
                                                    XmlNode NodeToProcess = xmlNode.SelectSingleNode(DNNStaticStrings.ArticleNodePath);
                                                    if (NodeToProcess != null)
                                                    {
                                                        location = LanraVexNewsLinkManager.CreateArticleLink(
                                                                GetUseFriendlyUrls(),
                                                                PortalId,
                                                                link.ArticleID.ToString(),
                                                                null,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Name].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_TitleLink].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailType].Value,
                                                                NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_DetailTypeData].Value,
                                                                ModuleId, TabId, "", "", null, Convert.ToInt32(NodeToProcess.Attributes[DNNStaticStrings.DocumentTokenAttrib_Source_PortalID].Value));
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            break;
                                    }
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.LINK_URL_START_Token, location); break;
                                case DNNStaticStrings.LinkTargetToken:
                                    StrResultHtml = StrResultHtml.Replace(TokenStrings.LINK_TARGET_START_Token, link.Target.ToString()); break;
                            }
                        }
                        if (linkExpressions.ExpressionTokenList.Count > 0)
                        {
                            // Only expressions whose token contains LinkTargetToken are handled.
                            // Each compares the string form of link.Target with the expression's
                            // trimmed value, so a value written with surrounding spaces still
                            // matches.
                            if (linkExpressions.ExpressionTokenList.Any(T => T.Token.Contains(TokenStrings.LinkTargetToken)))
                            {
                                foreach (ExpressionInfo ExpressionToken in linkExpressions.ExpressionTokenList.Where(T => T.Token.Contains(TokenStrings.LinkTargetToken)).ToList())
                                {
                                    // A match leads to opposite helpers for the two operators:
                                    // equality calls RemoveOnlyAsPairTokens on a match and
                                    // RemovePartTokens otherwise, and inequality does the reverse.
                                    // Any other operator always calls RemovePartTokens, the same
                                    // as a failed condition.
                                    if (ExpressionToken.Operator == DNNStaticStrings.EqualityOperator)
                                    {
                                        if (link.Target.ToString() == ExpressionToken.Value.Trim())
                                            StringHelpers.RemoveOnlyAsPairTokens(ExpressionToken.Token, ExpressionToken.EndToken, ref StrResultHtml);
                                        else
                                            StringHelpers.RemovePartTokens(ExpressionToken.Token, ExpressionToken.EndToken, ref StrResultHtml);
                                    }
                                    else if (ExpressionToken.Operator == DNNStaticStrings.InequalityOperator)
                                    {
                                        if (link.Target.ToString() == ExpressionToken.Value.Trim())
                                            StringHelpers.RemovePartTokens(ExpressionToken.Token, ExpressionToken.EndToken, ref StrResultHtml);
                                        else
                                            StringHelpers.RemoveOnlyAsPairTokens(ExpressionToken.Token, ExpressionToken.EndToken, ref StrResultHtml);
                                    }
                                    else
                                        StringHelpers.RemovePartTokens(ExpressionToken.Token, ExpressionToken.EndToken, ref StrResultHtml);
                                }
                            }
                        }

                    }
                    // Every link's row is appended, whether or not it was filled, including
                    // document rows whose XML or node was missing.
                    StrResult.AppendLine(StrResultHtml);
                }
                // The footer section is appended last, even when it is empty.
                StrResult.AppendLine(StrPageTemplatePart1Html);
                return StrResult.ToString();
            }
            catch (Exception ex)
            {
                // Logs the message and inner exception with the user and module ids, then returns
                // empty so the page renders without the link list.
                EvriRen.Modules.LanraVexNews.Library.Data.DataAccess.LogMessage("LanraVexNews Exception: " + ex.Message + "Inner Exception:" + ex.InnerException, "RenderArticleContent", UserId, ModuleId, PortalSettings);
                return string.Empty;
            }
        }
    }
}

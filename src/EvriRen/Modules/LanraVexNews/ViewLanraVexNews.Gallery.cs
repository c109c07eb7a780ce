/*
 * Expands gallery tokens inside an article's content for the news view, as one part of a partial
 * page class. ReplaceGalleryTokens edits the content in place through a ref string. It collects
 * the numeric item IDs found between opening and closing markers and loads the matching rows of
 * the article's gallery in one call. For each row it strips the item's wrapping markers and swaps
 * its image token for a generated thumbnail URL. Items with no row are cut out along with their
 * enclosed text, and when the article has no gallery every marked block is cut out. The scan
 * positions live in the class's ContentStartIndex and ContentEndIndex members, which each step
 * overwrites rather than keeping them in locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Web.Caching;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework;
using DotNetNuke.Services.Journal;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;

using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.Common;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexNews.Common.View;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Modules;
using System.Web.UI.HtmlControls;





using DotNetNuke.Entities.Users;



using System.Web.WebSockets;
using EvriRen.Modules.LanraVexNews.Library.Data;



namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Because articleContent is passed by ref, each Remove, Insert or Replace is visible to
        /// the caller at once, so an exception caught below leaves whatever replacements were
        /// already made in place.
        /// </summary>
        private void ReplaceGalleryTokens(Article article, ref string articleContent, NewsViewMode newsMode, string currentTab)
        {
            // Cheap early exit: nothing is scanned or loaded unless the opening marker appears
            // somewhere in the content.
            if (articleContent.Contains(StringTable.StringLookup.Get(94050)))
            {
                if (article.ArticleGalleryID.HasValue)
                {
                    try
                    {
                        // Sharing info is built once per portal and kept in sharingInfoByArticle,
                        // so later articles from the same portal reuse it; its home directory and
                        // map path feed the thumbnail generator.
                        if (!sharingInfoByArticle.ContainsKey(article.PortalID))
                        {
                            sharingInfoByArticle.Add(article.PortalID, new SharingInfo(article.PortalID, Request.ApplicationPath));
                        }
                        SharingInfo sharingInfo = sharingInfoByArticle[article.PortalID];

                        string beginString = StringTable.StringLookup.Get(94050);
                        string endString = StringTable.StringLookup.Get(4612);
                        List<int> galleryItemIds = new List<int>();
                        StringBuilder galleryItemIdList = new StringBuilder();
                        // First pass only gathers IDs and does not change the content; each search
                        // resumes from the end of the previous token.
                        ContentStartIndex = articleContent.IndexOf(beginString);
                        while (ContentStartIndex != -1)
                        {
                            ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                            // We don't want a closing part. We cannot find a valid replacement.
                            if (ContentEndIndex == -1)
                            {
                                // An opening marker with no end marker after it stops the scan, so
                                // any markers further on are not collected.
                                break;
                            }
                            int galleryItemID;
                            // Text between the markers must parse as an int and be new to the
                            // list; non-numeric or repeated IDs are skipped, so each item is
                            // queried and processed once.
                            if (int.TryParse(articleContent.Substring(ContentStartIndex + beginString.Length, ContentEndIndex - (ContentStartIndex + beginString.Length)), out galleryItemID) && !galleryItemIds.Contains(galleryItemID))
                            {
                                galleryItemIds.Add(galleryItemID);
                                // Each ID is followed by the separator, e.g. IDs 12 then 7 give
                                // "12", separator, "7", separator.
                                galleryItemIdList.Append(galleryItemID + StringTable.StringLookup.Get(3248));
                            }
                            ContentStartIndex = articleContent.IndexOf(beginString, ContentEndIndex);
                        }

                        if (galleryItemIds.Count > 0)
                        {
                            // Removes the last character, the separator appended after the final
                            // ID, so the example above becomes "12", separator, "7" before it is
                            // sent to the query.
                            galleryItemIdList.Remove(galleryItemIdList.Length - 1, 1);
                            // One query fetches all requested items of this gallery; only the
                            // first table of the returned DataSet is read.
                            DataSet galleryItems = NewsGalleryContentController.GetArticleGaleriesForEditArticle(article.ArticleGalleryID.Value, galleryItemIdList.ToString());
                            if (galleryItems.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow galleryItem in galleryItems.Tables[0].Rows)
                                {
                                    // Every ID that comes back as a row is removed here, so after
                                    // the loop galleryItemIds holds only the IDs with no matching
                                    // row.
                                    galleryItemIds.Remove(Convert.ToInt32(galleryItem[StringTable.StringLookup.Get(94124)]));

                                    // If there is no size in the tag then we use the values from the settings.
                                    PictureData settings = new PictureData();
                                    // Default size comes from the module settings: main image
                                    // dimensions in article mode, thumbnail dimensions in any
                                    // other mode. An explicit size in the token overrides these
                                    // below.
                                    if (newsMode == NewsViewMode.ARTICLE)
                                    {
                                        settings.width = ((SettingsController.NewsSettings)GetModuleSettings()).MainImageWidth;
                                        settings.height = ((SettingsController.NewsSettings)GetModuleSettings()).MainImageHeight;

                                        // When the shrink setting for that mode is on, resizing is
                                        // turned off for the default case; a resize mode in the
                                        // token can still change it.
                                        if (((SettingsController.NewsSettings)GetModuleSettings()).ShrinkMain)
                                        {
                                            settings.resizeImages = ResizeMethod.NONE;
                                        }
                                    }
                                    else
                                    {
                                        settings.width = ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageWidth;
                                        settings.height = ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageHeight;

                                        if (((SettingsController.NewsSettings)GetModuleSettings()).ShrinkThumb)
                                        {
                                            settings.resizeImages = ResizeMethod.NONE;
                                        }
                                    }

                                    // The item's opening marker built with its ID is searched
                                    // together with the next closing marker after it.
                                    beginString = StringTable.StringLookup.Get(94050) + galleryItem[StringTable.StringLookup.Get(94124)].ToString() + StringTable.StringLookup.Get(4612);
                                    endString = StringTable.StringLookup.Get(94144);
                                    ContentStartIndex = articleContent.IndexOf(beginString);
                                    if (ContentStartIndex != -1)
                                    {
                                        ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                                        if (ContentEndIndex != -1)
                                        {
                                            // The closing marker is removed before the opening one
                                            // because it lies later in the string, so
                                            // ContentStartIndex stays valid for the second Remove.
                                            articleContent = articleContent.Remove(ContentEndIndex, endString.Length);
                                            articleContent = articleContent.Remove(ContentStartIndex, beginString.Length);
                                        }
                                    }

                                    // Looks for the sized form of the item's image token; if it is
                                    // absent, the else branch below uses the default size.
                                    beginString = StringTable.StringLookup.Get(94212) + galleryItem[StringTable.StringLookup.Get(94124)].ToString() + StringTable.StringLookup.Get(94268);
                                    endString = StringTable.StringLookup.Get(4612);
                                    ContentStartIndex = articleContent.IndexOf(beginString);
                                    if (ContentStartIndex != -1)
                                    {
                                        ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                                        if (ContentEndIndex != -1)
                                        {
                                            // sizeSpec is the text between the sized token prefix
                                            // and the next end marker; it is parsed as width,
                                            // separator, height and an optional resize mode.
                                            string sizeSpec = articleContent.Substring(ContentStartIndex + beginString.Length, ContentEndIndex - (ContentStartIndex + beginString.Length));
                                            ContentStartIndex = sizeSpec.IndexOf(StringTable.StringLookup.Get(2752));
                                            int width;
                                            // Width is the text before the first separator; if
                                            // there is no separator or it is not an int, no
                                            // thumbnail is generated for this sized token.
                                            if (ContentStartIndex != -1 && int.TryParse(sizeSpec.Substring(0, ContentStartIndex), out width))
                                            {
                                                ContentStartIndex = sizeSpec.IndexOf(StringTable.StringLookup.Get(62774), ContentStartIndex);
                                                if (ContentStartIndex != -1)
                                                {
                                                    ContentStartIndex += StringTable.StringLookup.Get(62774).Length;
                                                    ContentEndIndex = sizeSpec.IndexOf(StringTable.StringLookup.Get(2752), ContentStartIndex);
                                                    int height;
                                                    // With a second separator after the height, the
                                                    // height is the text between them; without one, the
                                                    // rest of sizeSpec is taken as the height.
                                                    if (ContentEndIndex != -1)
                                                    {
                                                        if (int.TryParse(sizeSpec.Substring(ContentStartIndex, ContentEndIndex - ContentStartIndex), out height))
                                                        {
                                                            // Width and height replace the defaults only when
                                                            // both parse; otherwise the thumbnail below still
                                                            // uses the defaults.
                                                            settings.width = width;
                                                            settings.height = height;
                                                            // Text after the resize-mode marker must equal one
                                                            // of two lookup strings exactly to select no
                                                            // resizing or cropping; any other value keeps the
                                                            // current setting.
                                                            ContentStartIndex = sizeSpec.IndexOf(StringTable.StringLookup.Get(94286), ContentEndIndex);
                                                            if (ContentStartIndex != -1)
                                                            {
                                                                ContentStartIndex += StringTable.StringLookup.Get(94286).Length;
                                                                string resizeMode = sizeSpec.Substring(ContentStartIndex);
                                                                if (resizeMode == StringTable.StringLookup.Get(62812))
                                                                {
                                                                    settings.resizeImages = ResizeMethod.NONE;
                                                                }
                                                                else if (resizeMode == StringTable.StringLookup.Get(62840))
                                                                {
                                                                    settings.resizeImages = ResizeMethod.CROP;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (int.TryParse(sizeSpec.Substring(ContentStartIndex), out height))
                                                    {
                                                        settings.width = width;
                                                        settings.height = height;
                                                    }

                                                    // The thumbnail is generated with the settings
                                                    // resolved above, plus the module's crop mode and
                                                    // JPEG quality.
                                                    string thumbnailUrl = GravityGalleryController.GetGravityThumbnail(Convert.ToInt32(galleryItem[StringTable.StringLookup.Get(94304)]), false, galleryItem[StringTable.StringLookup.Get(94326)].ToString(), string.Empty, galleryItem[StringTable.StringLookup.Get(94346)].ToString(), settings.resizeImages, settings.width, settings.height, sharingInfo.HomeDirectory, sharingInfo.portalInfo.HomeDirectoryMapPath, true, ((SettingsController.NewsSettings)GetModuleSettings()).CropResizeMode, ((SettingsController.NewsSettings)GetModuleSettings()).ArticleImageJpegQuality, false, 95);
                                                    // For one specific value of currentTab the relative
                                                    // thumbnail path is turned into an absolute URL
                                                    // using the current request.
                                                    if (currentTab == StringTable.StringLookup.Get(45930))
                                                    {
                                                        thumbnailUrl = UrlHelper.GetResourceAbsoluteUrl(HttpContext.Current, thumbnailUrl);
                                                    }
                                                    // The whole sized token, from its prefix through the
                                                    // end marker, is cut out and the URL inserted at the
                                                    // same position; only the first occurrence is
                                                    // replaced.
                                                    beginString = StringTable.StringLookup.Get(94212) + galleryItem[StringTable.StringLookup.Get(94124)].ToString() + StringTable.StringLookup.Get(2752);
                                                    endString = StringTable.StringLookup.Get(4612);
                                                    ContentStartIndex = articleContent.IndexOf(beginString);
                                                    ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                                                    articleContent = articleContent.Remove(ContentStartIndex, ContentEndIndex + endString.Length - ContentStartIndex);
                                                    articleContent = articleContent.Insert(ContentStartIndex, thumbnailUrl);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Unsized path: the default width and height from the
                                        // settings are used.
                                        string thumbnailUrl = GravityGalleryController.GetGravityThumbnail(Convert.ToInt32(galleryItem[StringTable.StringLookup.Get(94304)]), false, galleryItem[StringTable.StringLookup.Get(94326)].ToString(), string.Empty, galleryItem[StringTable.StringLookup.Get(94346)].ToString(), settings.resizeImages, settings.width, settings.height, sharingInfo.HomeDirectory, sharingInfo.portalInfo.HomeDirectoryMapPath, true, ((SettingsController.NewsSettings)GetModuleSettings()).CropResizeMode, ((SettingsController.NewsSettings)GetModuleSettings()).ArticleImageJpegQuality, false, 95);
                                        if (currentTab == StringTable.StringLookup.Get(45930))
                                        {
                                            thumbnailUrl = UrlHelper.GetResourceAbsoluteUrl(HttpContext.Current, thumbnailUrl);
                                        }
                                        // Replace swaps every occurrence of the plain token for
                                        // this ID, unlike the sized path, which handles only the
                                        // first.
                                        articleContent = articleContent.Replace(StringTable.StringLookup.Get(94212) + galleryItem[StringTable.StringLookup.Get(94124)].ToString() + StringTable.StringLookup.Get(4612), thumbnailUrl);
                                    }
                                }
                            }

                            // Gallery items that were not found are removed from the content.
                            foreach (int missingItemID in galleryItemIds)
                            {
                                // For an ID with no gallery row, the first block from its opening
                                // marker through the closing marker is removed, enclosed text
                                // included.
                                beginString = StringTable.StringLookup.Get(94050) + missingItemID + StringTable.StringLookup.Get(4612);
                                endString = StringTable.StringLookup.Get(94144);
                                ContentStartIndex = articleContent.IndexOf(beginString);
                                if (ContentStartIndex != -1)
                                {
                                    ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                                    if (ContentEndIndex != -1)
                                    {
                                        articleContent = articleContent.Remove(ContentStartIndex, ContentEndIndex + endString.Length - ContentStartIndex);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while loading or generating thumbnails is logged with the
                        // current user and portal instead of surfacing on the page.
                        DataAccess.LogException(ex, StringTable.StringLookup.Get(94368), UserId, PortalSettings);
                    }
                }
                else
                {
                    // With no gallery attached, every block from an opening marker through the
                    // next closing marker is removed.
                    string beginString = StringTable.StringLookup.Get(94050);
                    string endString = StringTable.StringLookup.Get(94144);
                    ContentStartIndex = articleContent.IndexOf(beginString);
                    while (ContentStartIndex != -1)
                    {
                        ContentEndIndex = articleContent.IndexOf(endString, ContentStartIndex);
                        if (ContentEndIndex == -1)
                        {
                            break;
                        }
                        articleContent = articleContent.Remove(ContentStartIndex, ContentEndIndex + endString.Length - ContentStartIndex);
                        // The search restarts at the same index because the removal shifted the
                        // following text back to that position; an opening marker without a
                        // closing one ends the loop and stays in the content.
                        ContentStartIndex = articleContent.IndexOf(beginString, ContentStartIndex);
                    }
                }
            }
        }
    }
}

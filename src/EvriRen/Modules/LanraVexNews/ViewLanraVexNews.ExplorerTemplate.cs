/*
 * Builds the HTML for the article explorer's operations section from a module template.
 * RenderTemplate first finds that section, either inside a loop-items block or between explorerops
 * tags. It then runs the section through a fixed chain of substitutions: RSS link, localizations,
 * custom tokens, conditional link blocks, showing tokens, paths, module id and title, breadcrumbs,
 * category and author tokens, query-string expressions, banners and optional DNN token sets.
 * ReplaceCategoryTokens is one step of that chain and reads the Category query-string value. Both
 * methods draw on request, module settings and shared fields such as bannerIds and
 * sharingInfoByArticle.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using EvriRen.Modules.LanraVexNews.BannersModuleIntegration;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Tokens;
using Resources = DotNetNuke.Services.Localization.Localization;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Url.FriendlyUrl;
using EvriRen.Modules.LanraVexNews.ApiIntegration;
using EvriRen.Modules.LanraVexNews.Categories;

#endregion

namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// Returns the rendered ops section, or empty when the template is empty or has neither a
        /// loop-items marker nor both explorerops tags. createPager is only ever set to true here,
        /// so the caller's value is kept when no RSS token is found.
        /// </summary>
        private string RenderTemplate(string htmlContent, List<Article> articles, ref bool createPager)
        {
            if (string.IsNullOrEmpty(htmlContent)) return string.Empty;

            var opsHtml = string.Empty;

            // Splitting on the loop-items marker gives one chunk per loop. The first chunk whose
            // loop-by argument (the text up to the first ']') mentions [ARTICLEEXPLOREROPS becomes
            // the ops template. Chunks lacking the loop-by marker or a ']' are skipped, and if
            // none matches, opsHtml stays empty and the method returns empty.
            if (htmlContent.Contains(LoopItemsBeginString))
            {
                var tempTag = htmlContent.Split(new[] {LoopItemsBeginString}, StringSplitOptions.RemoveEmptyEntries);

                foreach (var innerString in tempTag)
                {
                    if (!innerString.Contains(LoopByBeginString))
                        continue;
                    var tempInnerString = innerString.Substring(innerString.IndexOf(LoopByBeginString) + 13);
                    if (!tempInnerString.Contains("]"))
                        continue;
                    tempInnerString = tempInnerString.Substring(0, tempInnerString.IndexOf("]"));
                    if (tempInnerString.Contains("[ARTICLEEXPLOREROPS"))
                    {
                        opsHtml = innerString;
                        break;
                    }
                }
            }
            else if (htmlContent.Contains("<explorerops") && htmlContent.Contains("</explorerops>"))
            {
                // The result runs from the first "<explorerops" to the first "</explorerops>"
                // after it, so the opening tag is kept and the closing tag is dropped.
                opsHtml = htmlContent.Substring(htmlContent.IndexOf("<explorerops"));
                opsHtml = opsHtml.Substring(0, opsHtml.IndexOf("</explorerops>"));
            }
            else
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(opsHtml))
            {
                if (opsHtml.Contains(Id_RSSPseudo))
                {
                    // Each occurrence of the RSS pseudo id becomes the link built from DnnLinkRSS,
                    // the module id and the RSS request-type query string.
                    opsHtml = opsHtml.Replace(Id_RSSPseudo, DnnLinkRSS + ModuleId + QSRequestTypeRSS);
                    createPager = true;
                }

                // Localizations and custom tokens are resolved before any block marker below is
                // searched for.
                StringHelpers.TemplateReplaceStaticLocalizations(ref opsHtml, ControlResxFile);
                StringHelpers.TemplateReplaceCustomTokens(ref opsHtml, PortalId);

                #region RecycleBinLink

                if (opsHtml.Contains(BeginRecyclBinLink) && opsHtml.Contains(BeginRecyclBin) &&
                    opsHtml.Contains(EndRecyclBin))
                {
                    // The block is cut from the first begin marker through the end marker plus a
                    // fixed tail. It is kept, with its markers stripped, only when the list has
                    // items and the ShowRSSLink setting is on. Otherwise the whole block is
                    // removed.
                    var tempRecyclBinBlock = opsHtml.Substring(opsHtml.IndexOf(BeginRecyclBin));
                    tempRecyclBinBlock = tempRecyclBinBlock.Substring(0,
                        tempRecyclBinBlock.IndexOf(EndRecyclBin) + 23);

                    if (GetListHasItems() && ((SettingsController.NewsSettings) GetModuleSettings()).ShowRSSLink)
                    {
                        var tempreplacerecyclBin = tempRecyclBinBlock;
                        tempRecyclBinBlock = tempRecyclBinBlock.Replace(BeginRecyclBin, "")
                            .Replace(EndRecyclBin, "");

                        // With friendly URLs, the RecyclBin parameter is added only when the
                        // social query string is non-empty. Without them, that string is passed to
                        // NavigateURL as a raw parameter next to mid.
                        if (GetUseFriendlyUrls())
                        {
                            tempRecyclBinBlock = tempRecyclBinBlock.Replace(BeginRecyclBinLink,
                                FriendlyUrlProvider.Instance().FriendlyUrl(new TabController().GetTab(TabId, PortalId, false), "Default.aspx?tabId=" + TabId + "&mid=" + ModuleId +
                                                                                                                                (string.IsNullOrEmpty(GetSocialQueryString()) ? "" : "&RecyclBin=" + GetSocialQueryString())));
                        }
                        else
                        {
                            tempRecyclBinBlock = tempRecyclBinBlock.Replace(BeginRecyclBinLink,
                                DotNetNuke.Common.Globals.NavigateURL(TabId, "", new[]
                                {
                                    "mid=" + ModuleId,
                                    GetSocialQueryString()
                                }));
                        }

                        // The untouched copy saved before stripping is the search text, so every
                        // exact copy of the original block is swapped for the rewritten one.
                        opsHtml = opsHtml.Replace(tempreplacerecyclBin, tempRecyclBinBlock);
                    }
                    else
                    {
                        opsHtml = opsHtml.Replace(tempRecyclBinBlock, string.Empty);
                    }
                }
                
                #endregion

                #region ApproveLink

                // The approve block follows the same pattern: it is kept without its markers when
                // the list has items, and dropped whole when it has none.
                if (opsHtml.Contains(BeginApproveLink) && opsHtml.Contains(EndApproveLink))
                {
                    var tempApproveLinkBlock = opsHtml.Substring(opsHtml.IndexOf(BeginApproveLink));
                    tempApproveLinkBlock = tempApproveLinkBlock.Substring(0,
                        tempApproveLinkBlock.IndexOf(EndApproveLink) + 30);

                    if (GetListHasItems())
                    {
                        var tempReplaceApproveLink = tempApproveLinkBlock;
                        tempApproveLinkBlock = tempApproveLinkBlock.Replace(BeginApproveLink, "")
                            .Replace(EndApproveLink, "");

                        opsHtml = opsHtml.Replace(tempReplaceApproveLink, tempApproveLinkBlock);
                    }
                    else
                    {
                        opsHtml = opsHtml.Replace(tempApproveLinkBlock, "");
                    }
                }

                #endregion

                #region ExportLink

                // This block is delimited by the export begin marker and the approve end marker.
                // It is removed when the list has items, and kept with both markers stripped when
                // it has none.
                if (opsHtml.Contains(BeginExportLink) && opsHtml.Contains(EndApproveLink))
                {
                    var tempExportLinkBlock = opsHtml.Substring(opsHtml.IndexOf(BeginExportLink));
                    tempExportLinkBlock = tempExportLinkBlock.Substring(0,
                        tempExportLinkBlock.IndexOf(EndApproveLink) + 30);

                    if (GetListHasItems())
                    {
                        opsHtml = opsHtml.Replace(tempExportLinkBlock, "");
                    }
                    else
                    {
                        var tempListParameter = tempExportLinkBlock;
                        tempExportLinkBlock = tempExportLinkBlock.Replace(BeginExportLink, "")
                            .Replace(EndApproveLink, "");

                        opsHtml = opsHtml.Replace(tempListParameter, tempExportLinkBlock);
                    }
                }

                #endregion

                if (opsHtml.Contains(SupShowingTokens))
                {
                    // The full template and the article list are passed along with the ops text,
                    // and the returned string replaces the ops text.
                    opsHtml = ExplorerReplaceShowingTokens(htmlContent, articles, opsHtml);
                }

                if (opsHtml.Contains("src=\"/"))
                {
                    // Root-relative src attributes get the application path as a prefix. TrimEnd
                    // stops a double slash: with path "/" the text "src=\"/img.png" is unchanged,
                    // and with "/site" it becomes "src=\"/site/img.png".
                    opsHtml = opsHtml.Replace("src=\"/", "src=\"" + Request.ApplicationPath.TrimEnd('/') + "/");
                }

                if (opsHtml.Contains("[MODULEID]"))
                {
                    opsHtml = opsHtml.Replace("[MODULEID]", ModuleId.ToString());
                }

                // The title is replaced without a Contains check; Replace with no match leaves the
                // text as it was.
                opsHtml = opsHtml.Replace("[MODULE_TITLE]", ModuleConfiguration.ModuleTitle);

                if (opsHtml.Contains(BreadcrumbTokenStart))
                {
                    ReplaceBreadCrumbTokens(ref opsHtml, null);
                }

                // Category and author tokens run after breadcrumbs and before the query-string,
                // banner and DNN token passes.
                ReplaceCategoryTokens(ref opsHtml);

                ReplaceAuthorTokens(ref opsHtml);

                opsHtml = TokenReplace.QueryStringExpressionReplacer(opsHtml, Request.QueryString);

                // The banners call gets bannerIds by reference, so the banner ids it records are
                // carried in that shared field.
                opsHtml = BannersController.ReplaceBannersModuleToken(Request, PortalId, ModuleId, PortalSettings.HomeDirectory, opsHtml, 0, ref bannerIds);


                // The two token passes are each switched on by their own module setting. The
                // settings are read again through GetModuleSettings for each check.
                if (((SettingsController.NewsSettings)GetModuleSettings()).ReplaceDNNSharpMyTokens)
                    opsHtml = DNNSharpMyTokens.ReplaceTokens(opsHtml, ModuleConfiguration, UserInfo);
                if (((SettingsController.NewsSettings)GetModuleSettings()).ReplaceDNNTokens)
                    opsHtml = TokenReplace.ReplaceDNNTokens(ModuleId, UserInfo, opsHtml);
            }

            return opsHtml;
        }

        /// <summary>
        /// Acts only when the login-section opening token is present, matched case-insensitively.
        /// The later inner-token checks use case-sensitive Contains. When the Category value is
        /// missing, does not parse as an integer key, or finds no category for the current locale,
        /// the whole login section is removed.
        /// </summary>
        private void ReplaceCategoryTokens(ref string htmlContent)
        {
            if (StringHelpers.Contains(htmlContent, "[ARTICLEEXPLOREROPS:EXPLORERLOGIN]", StringComparison.OrdinalIgnoreCase))
            {
                int categoryId;

                if (Request.QueryString["Category"] != null && StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["Category"], out categoryId))
                {
                    var category = CategoryDB.GetCategory(categoryId, GetCurrentLocale());

                    if (category != null)
                    {
                        if (htmlContent.Contains("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYNAME]"))
                        {
                            htmlContent = htmlContent.Replace("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYNAME]",
                                category.CategoryName);
                        }

                        if (htmlContent.Contains("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYTEXT]"))
                        {
                            // CategoryText is HTML-decoded before insertion, so stored encoded
                            // markup is inserted as markup.
                            htmlContent = htmlContent.Replace("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYTEXT]",
                                HttpUtility.HtmlDecode(category.CategoryText));
                        }

                        if (htmlContent.Contains("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC]"))
                        {
                            if (string.IsNullOrEmpty(category.CategoryImage))
                            {
                                // With no image, the image section is removed together with its
                                // content.
                                StringHelpers.RemovePartTokensCaseInsensitive("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC]", "[/ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC]", ref htmlContent);
                            }
                            else
                            {
                                // With an image, the image tokens are filled from the category,
                                // and then only the surrounding pair markers are removed, keeping
                                // the content between them.
                                category.GetArticleCategory().ImageTokenReplace(ref htmlContent, "ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC", ModuleId, sharingInfoByArticle, Request.ApplicationPath);
                                StringHelpers.RemoveOnlyAsPairTokensCaseInsensitive("[ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC]", "[/ARTICLEEXPLOREROPS:EXPLORERLOGINCATEGORYIMAGESRC]", ref htmlContent);
                            }
                        }
                    }
                    else
                    {
                        StringHelpers.RemovePartTokensCaseInsensitive("[ARTICLEEXPLOREROPS:EXPLORERLOGIN]", "[/ARTICLEEXPLOREROPS:EXPLORERLOGIN]", ref htmlContent);
                    }
                }
                else
                {
                    StringHelpers.RemovePartTokensCaseInsensitive("[ARTICLEEXPLOREROPS:EXPLORERLOGIN]", "[/ARTICLEEXPLOREROPS:EXPLORERLOGIN]", ref htmlContent);
                }
            }
        }
    }
}

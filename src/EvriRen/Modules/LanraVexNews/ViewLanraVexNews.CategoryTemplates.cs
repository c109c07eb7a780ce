/*
 * Renders the news module's category and list templates into HTML by replacing bracketed tokens
 * with data from a category, the module settings and the request. RenderCategory picks one
 * category from the query string or from the module's bound-category setting. It then runs
 * ReplaceCategoryTokens on the text between the category repeater markers and returns the HTML
 * stored on that category. ReplaceCategoryTokens can generate resized category images on disk and
 * caches per-portal sharing info in the sharingInfoByArticle field. RenderTemplate selects the
 * list part of a template and resolves conditional blocks and code tokens, then hands the result
 * to several token replacers, with the settings-controlled DNN token passes running last.
 */
namespace EvriRen.Modules.LanraVexNews {
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using DotNetNuke.Common;
    using EvriRen.Modules.LanraVexNews.ApiIntegration;
    using EvriRen.Modules.LanraVexNews.BannersModuleIntegration;
    using EvriRen.Modules.LanraVexNews.Categories;
    using EvriRen.Modules.LanraVexNews.Common.View;
    using EvriRen.Modules.LanraVexNews.Library.Core;
    using EvriRen.Modules.LanraVexNews.Tokens;
    public partial class ViewLanraVexNews : NewsBase
    {
    /// <summary>
    /// Returns the rendered HTML for one category, or an empty string when no category applies to
    /// this module or the category is not found for the current locale.
    /// </summary>
    private string RenderCategory(string template)
    {
        int categoryId = 0;
        int moduleBoundToCategory = 0;
        // The query string is used only when catid parses and cat_module names this module.
        // Otherwise the module's bound-category setting is used, unless it is -1. For example,
        // with ModuleId 345, "catid=12&cat_module=345" gives category 12, while "cat_module=999"
        // with a bound setting of 7 gives category 7.
        if (!(StringHelpers.TryParseIntPrimaryKeySql(Request.QueryString["catid"], out categoryId) && int.TryParse(Request.QueryString["cat_module"], out moduleBoundToCategory) && moduleBoundToCategory == ModuleId))
        { if (((SettingsController.NewsSettings)GetModuleSettings()).ModuleBoundToCategory != -1) { categoryId = ((SettingsController.NewsSettings)GetModuleSettings()).ModuleBoundToCategory; moduleBoundToCategory = ModuleId; } }
        if (categoryId > 0 && moduleBoundToCategory == ModuleId)
        { CatalogCategory curCat = CategoryDB.GetNewsCategory(categoryId, GetCurrentLocale());
            // The single category is wrapped in a list because the token replacer works on lists
            // and writes its output to each item's ViewHtml.
            if (curCat != null) { List<CatalogCategory> curArr = new List<CatalogCategory>(); curArr.Add(curCat);
                ReplaceCategoryTokens(ref curArr, "[REPEATER:START:CATEGORY]", "[REPEATER:END:CATEGORY]", template);
                return curArr[0].ViewHtml; }
            else return string.Empty; }
        else return string.Empty;
    }
    /// <summary>
    /// Renders the first block between startToken and endToken once for each category in curArr and
    /// stores the result in that category's ViewHtml. If either marker is missing, it returns
    /// without touching any category. The markers themselves are left out of the rendered text.
    /// </summary>
    private void ReplaceCategoryTokens(ref List<CatalogCategory> curArr, string startToken, string endToken, string template)
    {
        // The whole template is checked here, not only the repeater block, so item counts are
        // loaded whenever the token appears anywhere in the template.
        bool haveToApplyCount = template.Contains("[CATEGORYITEMCOUNT]");
        List<Category> categoryMenuItems = null;
        int iStart = template.IndexOf(startToken); if (iStart == -1) { return; }
        int iEnd = template.IndexOf(endToken, iStart); if (iEnd == -1) { return; }
        // The block starts just after the start marker and ends just before the end marker. The
        // end marker is searched from the start marker onward, so an earlier end marker is
        // ignored.
        string singleTemplate = template.Substring(iStart + startToken.Length, iEnd - (iStart + startToken.Length));
        List<string> tokensList = new List<string>();
        // Only tokens that occur in the block are queued, so the loop below does no work, such as
        // image generation, for tokens the template does not use. The IMAGE check matches any
        // [CATEGORY:IMAGE:...] form.
        if (singleTemplate.Contains("[CATEGORY:NAME]")) { tokensList.Add("NAME"); }
        if (singleTemplate.Contains("[CATEGORY:DESCRIPTION]")) { tokensList.Add("DESCRIPTION"); }
        if (singleTemplate.Contains("[CATEGORY:IMAGE:")) { tokensList.Add("IMAGE"); }
        if (singleTemplate.Contains("[CATEGORYITEMURL]")) { tokensList.Add("CATEGORYITEMURL"); }
        if (singleTemplate.Contains("[CATEGORY:EDITQUICK]")) { tokensList.Add("EDITQUICK"); }
        if (singleTemplate.Contains("[CATEGORY:LEVEL]")) { tokensList.Add("LEVEL"); }
        if (singleTemplate.Contains("[CATEGORYITEMCOUNT]")) { tokensList.Add("CATEGORYITEMCOUNT"); }

        // Counts are fetched once before the loop, not once per category. They cover articles and
        // all future events, with module-level permissions, and empty categories are hidden.
        if (haveToApplyCount)
        { MenuController.MenuSettings curMenuSettings = new MenuController.MenuSettings();
            curMenuSettings.ModuleID = ModuleId;
            curMenuSettings.ShowEmptyCategories = false;
            curMenuSettings.CountArticles = true;
            curMenuSettings.CountEvents = true;
            curMenuSettings.EventsFilterType = EventsFilterType.AllFutureEvents;
            curMenuSettings.CountEventsLimitByDays = 0;
            curMenuSettings.PermissionSource = SecuritySettings.PermissionSources.ModuleLevelPermissions;
            curMenuSettings.PermissionSourceID = ModuleId;
            curMenuSettings.ShowAllCategories = true; 
            categoryMenuItems  = CategoryController.ItemsForCategoryMenuWithFilterAndCount(PortalSettings, UserInfo, curMenuSettings, LocaleCode, TabId, ModuleId, true, 0, 0);
        }

        // Tokens are replaced in the order they were queued. Each replacement runs on the output
        // of the one before it, starting from a fresh copy of the block for each category.
        if (tokensList.Count > 0)
        {
            foreach (CatalogCategory category in curArr)
            {
                string renderedTemplate = singleTemplate;
                foreach (string curToken in tokensList)
                {
                    switch (curToken)
                    {
                        case "NAME":
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:NAME]", category.CategoryName);
                            break;

                        case "DESCRIPTION":
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:DESCRIPTION]", HttpUtility.HtmlDecode(category.CategoryText));
                            break;

                        case "IMAGE":
                            // sharingInfoByArticle is a field, so SharingInfo is built at most
                            // once per portal id and then reused across categories and calls.
                            if (!sharingInfoByArticle.ContainsKey(category.PortalID))
                            { sharingInfoByArticle.Add(category.PortalID, new SharingInfo(category.PortalID, Request.ApplicationPath));}
                            SharingInfo curSharingInfo = sharingInfoByArticle[category.PortalID];
                            // mediumImageSize starts as the category's image file name. A length
                            // of 4 or less is treated as "no image".
                            string mediumImageSize = category.CategoryImage;
                            // Default thumbnail URL built from the module's ThumbImageWidth and
                            // ThumbImageHeight settings; it is reused for the
                            // [CATEGORY:IMAGE:DEFAULT] token below.
                            string mediumImagePath = ResolveUrl(curSharingInfo.HomeDirectory + "/WGF_Image.aspx?p=" + category.CategoryID + "&MW=" + ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageWidth + ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageHeight + "&fr=0&m=" + ModuleId + "&tm=" + category.CategoryImage);
                            int imageTokenPasses = 0;
                            // Replaces sized image tokens one at a time. The pass counter caps the
                            // loop at 15 iterations, so a token that is never replaced cannot loop
                            // forever.
                            while (renderedTemplate.Contains("[CATEGORY:IMAGE:") && imageTokenPasses < 15)
                            {
                                imageTokenPasses++;
                                string imageToken = renderedTemplate.Substring(renderedTemplate.IndexOf("[CATEGORY:IMAGE:"));
                                imageToken = imageToken.Substring(0, imageToken.IndexOf("]") + 1);
                                if (mediumImageSize.Length > 4)
                                {
                                    imageToken = renderedTemplate.Substring(renderedTemplate.IndexOf("[CATEGORY:IMAGE:"));
                                    imageToken = imageToken.Substring(0, imageToken.IndexOf("]") + 1);
                                    // Splitting on ':' puts the width in part 3 and the height in
                                    // part 5, with a trailing bracket. For example,
                                    // "[CATEGORY:IMAGE:x:200:y:150]" gives "200" and "150]".
                                    string[] imageTokenParts = imageToken.Split(':');
                                    if (imageTokenParts.Length < 6) { break; } // [CATEGORY:IMAGE:DEFAULT] and [CATEGORY:IMAGE:END] are replaced below
                                    if (mediumImagePath.StartsWith(imageTokenParts[3] + imageTokenParts[5].Replace("]", "") + "&fr=0&m="))
                                    {
                                        if (!File.Exists(Server.MapPath(mediumImagePath)))
                                        {
                                            renderedTemplate = renderedTemplate.Replace(imageToken, mediumImagePath);
                                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "");
                                        }
                                    }
                                    else
                                    {
                                        // Custom image token
                                        string usedExtension = category.CategoryImage;
                                        // When the client accepts WebP, the requested file name
                                        // gets a .webp extension, so the WebP and original
                                        // variants are cached under different URLs.
                                        if (GetAcceptsWebP())
                                        {
                                            usedExtension = Path.GetFileNameWithoutExtension(usedExtension) + ".webp";
                                        }
                                        mediumImageSize = ResolveUrl(curSharingInfo.HomeDirectory + "/WGF_Image.aspx?p=" + category.CategoryID + "&MW=" + imageTokenParts[3] + (imageTokenParts[5].Replace("]", "")) + "&fr=0&m=" + ModuleId + "&tm=" + usedExtension);
                                        // The resized file is generated only when it is not
                                        // already on disk at the mapped URL path, so later
                                        // requests reuse it.
                                        if (!File.Exists(Server.MapPath(mediumImageSize)))
                                        {
                                            // Converts the width and height parts with
                                            // Convert.ToInt32. A non-numeric size in the token
                                            // throws here.
                                            NewsData.SmartResizeAndCrop(curSharingInfo.portalInfo.HomeDirectoryMapPath, curSharingInfo.HomeDirectory, category.CategoryImage, System.Convert.ToInt32(imageTokenParts[3]), System.Convert.ToInt32(imageTokenParts[5].Replace("]", "")), "WGF_Image.aspx?p=" + category.CategoryID, ModuleId, ((SettingsController.NewsSettings)GetModuleSettings()).ArticleImageJpegQuality, "&tm=", ((SettingsController.NewsSettings)GetModuleSettings()).CropResizeMode, GetAcceptsWebP(), 95);
                                        }

                                        // Replace swaps every copy of this exact token, so
                                        // repeated identical tokens cost only one pass.
                                        renderedTemplate = renderedTemplate.Replace(imageToken, mediumImageSize);
                                        renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "");
                                    }
                                }
                                else
                                {
                                    // Without an image, each sized token is removed and the end
                                    // marker is rewritten to [IMAGE:END] instead of being deleted.
                                    renderedTemplate = renderedTemplate.Replace(imageToken, "");
                                    renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "[IMAGE:END]");
                                }
                            }
                            // Handles [CATEGORY:IMAGE:DEFAULT]. It uses the default thumbnail if
                            // that file exists; otherwise it rebuilds the URL and generates the
                            // thumbnail at the settings' size.
                            if (mediumImageSize.Length > 4)
                            {
                                if (File.Exists(Server.MapPath(mediumImagePath)))
                                {
                                    renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:DEFAULT]", mediumImagePath);
                                    renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "");
                                }
                                else
                                {
                                    mediumImageSize = ResolveUrl(curSharingInfo.HomeDirectory + "/WGF_Image.aspx?p=" + category.CategoryID + "&MW=" + ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageWidth + ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageHeight + "&fr=0&m=" + ModuleId + "&tm=" + category.CategoryImage);
                                    if (!File.Exists(Server.MapPath(mediumImageSize)))
                                    {
                                        // Unlike the sized tokens, the default thumbnail is always
                                        // generated without WebP (the false argument).
                                        NewsData.SmartResizeAndCrop(curSharingInfo.portalInfo.HomeDirectoryMapPath, curSharingInfo.HomeDirectory, category.CategoryImage, ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageWidth, ((SettingsController.NewsSettings)GetModuleSettings()).ThumbImageHeight, "WGF_Image.aspx?p=" + category.CategoryID, ModuleId, ((SettingsController.NewsSettings)GetModuleSettings()).ArticleImageJpegQuality, "&tm=", ((SettingsController.NewsSettings)GetModuleSettings()).CropResizeMode, false, 95);
                                    }

                                renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:DEFAULT]", mediumImageSize);
                                renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "");
                                }
                            }
                            else
                            {
                            // Same no-image handling as the sized tokens: the default token is
                            // removed and the end marker is renamed.
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:DEFAULT]", "");
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:IMAGE:END]", "[IMAGE:END]");
                            }
                            break;

                        case "CATEGORYITEMURL":
                            renderedTemplate = renderedTemplate.Replace("[CATEGORYITEMURL]", category.GetURL(PortalId, TabId, ModuleId, characterReplacements, GetUseFriendlyUrls(), GetListFilter()));
                            break;

                        case "EDITQUICK":
                            // The edit link is shown only to members of the portal's administrator
                            // role; everyone else gets an empty string.
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:EDITQUICK]", UserInfo.IsInRole(PortalSettings.AdministratorRoleName) ? "<a href=\"" + CategoryEditUrl(category.CategoryID) + "\">[Edit]</a>" : "");
                            break;

                        case "LEVEL":
                            renderedTemplate = renderedTemplate.Replace("[CATEGORY:LEVEL]", category.Level.ToString());
                            break;

                        case "CATEGORYITEMCOUNT":
                            // A category missing from the count list, or counts that were never
                            // loaded, leaves the token blank rather than showing zero.
                            if (categoryMenuItems != null)
                            { if (categoryMenuItems.Any(cI => cI.CategoryID == category.CategoryID))
                                { renderedTemplate = renderedTemplate.Replace("[CATEGORYITEMCOUNT]", categoryMenuItems.FirstOrDefault(cI => cI.CategoryID == category.CategoryID).Count.ToString()); }
                                else renderedTemplate = renderedTemplate.Replace("[CATEGORYITEMCOUNT]", string.Empty);
                            } else renderedTemplate = renderedTemplate.Replace("[CATEGORYITEMCOUNT]", "");
                            break;
                    }

                }

                // Each category receives its own rendered copy of the block, which RenderCategory
                // then reads back from ViewHtml.
                category.ViewHtml = renderedTemplate;
            }
        }
        else
        { // NO TOKENS, SO RENDER THE TEMPLATE AS IT IS
            // Without recognised tokens, every category receives the same unchanged block.
            foreach (CatalogCategory category in curArr)
            { category.ViewHtml = singleTemplate; }
        }
    }

    /// <summary>
    /// Builds a link to this tab's CategoryDetails control for the category and module. The current
    /// raw URL is URL-encoded as returnurl.
    /// </summary>
    protected string CategoryEditUrl(int categoryId)
    {
        return Globals.NavigateURL(TabId, "CategoryDetails", "categoryid=" + categoryId, "cat_module=" + ModuleId.ToString(), "returnurl=" + HttpUtility.UrlEncode(Request.RawUrl));
    }


    #region List template parts
    /// <summary>
    /// Selects the list part of the template and resolves its conditional blocks and tokens. Empty
    /// input, or a template with neither partial delimiters nor both ITEMS markers, yields an empty
    /// string.
    /// </summary>
    private string RenderTemplate(string html, List<Article> articles)
    {
        if (string.IsNullOrEmpty(html)) { return string.Empty; }
        string curHtml = string.Empty;
        if (html.Contains("[ITEMS:DELIMITER:PARTIAL]"))
        {
            // With partial delimiters, the first part whose range attribute text contains "(" is
            // used. If no part matches, curHtml stays empty and the method returns an empty
            // string.
            string[] partialTemplates = html.Split(new string[] {"[ITEMS:DELIMITER:PARTIAL]"}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string temp in partialTemplates)
            {
                // The offset 13 is counted from the start of "range:", and the value is then cut
                // at the next double quote. This throws if no quote follows.
                string paginationRange = temp.Substring(temp.IndexOf("range:") + 13);
                paginationRange = paginationRange.Substring(0, paginationRange.IndexOf('"'));
                if (paginationRange.Contains("("))
                { curHtml = temp; break; }
            }
        }
        else if (html.Contains("[ITEMS:START]") && html.Contains("[ITEMS:END]"))
        { curHtml = html.Substring(html.IndexOf("[ITEMS:START]")); curHtml = curHtml.Substring(0, curHtml.IndexOf("[ITEMS:END]"));
        }
        else
        { return string.Empty; }


        {
            if (!string.IsNullOrEmpty(curHtml))
            {
                // Localization and custom tokens are resolved first, so the conditional checks
                // below also see any tokens these passes insert.
                StringHelpers.TemplateReplaceStaticLocalizations(ref curHtml, ControlResxFile);
                StringHelpers.TemplateReplaceCustomTokens(ref curHtml, PortalId);

    #region ---------------- RSS LINK CONTROL IN TEMPLATE
                if (curHtml.Contains("[NEWSRSSURL]") && curHtml.Contains("[IF:RSSLINK]") && curHtml.Contains("[/IF:RSSLINK]"))
                {
                    // The block runs from the opening tag through the closing tag; 13 is the
                    // length of "[/IF:RSSLINK]". Only the first block is located, but Replace
                    // affects every identical copy.
                    string conditionalBlock = curHtml.Substring(curHtml.IndexOf("[IF:RSSLINK]")); conditionalBlock = conditionalBlock.Substring(0, conditionalBlock.IndexOf("[/IF:RSSLINK]") + 13);
                    // The RSS block is kept, without its tags, only when the list has items and
                    // ShowRSSLink is on; otherwise the whole block is removed.
                    if (GetListHasItems() && ((SettingsController.NewsSettings)GetModuleSettings()).ShowRSSLink)
                    {
                        string originalBlock = conditionalBlock;
                        conditionalBlock = conditionalBlock.Replace("[IF:RSSLINK]", "").Replace("[/IF:RSSLINK]", "");

                        if (GetUseFriendlyUrls())
                        {
                            // With friendly URLs, the RSS link is built from rss.aspx for this tab
                            // and module, adding the social query string only when it is not
                            // empty.
                            conditionalBlock = conditionalBlock.Replace("[NEWSRSSURL]", DotNetNuke.Services.Url.FriendlyUrl.FriendlyUrlProvider.Instance().FriendlyUrl(new DotNetNuke.Entities.Tabs.TabController().GetTab(TabId, PortalId, false), "~/rss.aspx?tabid=" + TabId + "&mid=" + ModuleId + (string.IsNullOrEmpty(GetSocialQueryString()) ? "" : "&" + GetSocialQueryString())));
                        }
                        else
                        {
                            conditionalBlock = conditionalBlock.Replace("[NEWSRSSURL]", Globals.NavigateURL(TabId, "RSS", new string[] { "moduleid=" + ModuleId, GetSocialQueryString() }));
                        }

                        curHtml = curHtml.Replace(originalBlock, conditionalBlock);
                    }
                    else { curHtml = curHtml.Replace(conditionalBlock, ""); }
                }
    #endregion

    #region ---------------- FILTER CONTROL IN TEMPLATE
                if (curHtml.Contains("[IF:FILTER_HIDEFORMHELPERTEXT]") && curHtml.Contains("[/IF:FILTER_HIDEFORMHELPERTEXT]"))
                {
                    // 31 is the length of "[/IF:FILTER_HIDEFORMHELPERTEXT]". The filter helper
                    // text is kept when the list has items and removed when it is empty.
                    string conditionalBlock = curHtml.Substring(curHtml.IndexOf("[IF:FILTER_HIDEFORMHELPERTEXT]")); conditionalBlock = conditionalBlock.Substring(0, conditionalBlock.IndexOf("[/IF:FILTER_HIDEFORMHELPERTEXT]") + 31);
                    if (GetListHasItems())
                    {
                        string originalBlock = conditionalBlock;
                        conditionalBlock = conditionalBlock.Replace("[IF:FILTER_HIDEFORMHELPERTEXT]", "").Replace("[/IF:FILTER_HIDEFORMHELPERTEXT]", "");
                        curHtml = curHtml.Replace(originalBlock, conditionalBlock);
                    }
                    else { curHtml = curHtml.Replace(conditionalBlock, ""); }
                }
    #endregion
    #region ---------------- SEARCH CONTROL IN TEMPLATE
                if (curHtml.Contains("[IF:SEARCH_HIDEFORMHELPERTEXT]") && curHtml.Contains("[/IF:SEARCH_HIDEFORMHELPERTEXT]"))
                {
                    // The search block has the inverse rule: its text is removed when the list has
                    // items and kept, without its tags, when the list is empty.
                    string conditionalBlock = curHtml.Substring(curHtml.IndexOf("[IF:SEARCH_HIDEFORMHELPERTEXT]")); conditionalBlock = conditionalBlock.Substring(0, conditionalBlock.IndexOf("[/IF:SEARCH_HIDEFORMHELPERTEXT]") + 31);
                    if (GetListHasItems())
                    { curHtml = curHtml.Replace(conditionalBlock, ""); }
                    else
                    {
                        string originalBlock = conditionalBlock;
                        conditionalBlock = conditionalBlock.Replace("[IF:SEARCH_HIDEFORMHELPERTEXT]", "").Replace("[/IF:SEARCH_HIDEFORMHELPERTEXT]", "");
                        curHtml = curHtml.Replace(originalBlock, conditionalBlock);
                    }
                }
    #endregion

                if (curHtml.Contains("[ARTICLELIST]"))
                {
                    // Receives both the full template and the selected part, so the article list
                    // renderer can read settings from outside the selected section.
                    curHtml = RenderArticleList(html, articles, curHtml);
                }

                if (curHtml.Contains("[CODE:CURRENTHOMEDIRECTORY]"))
                {
                    curHtml = curHtml.Replace("[CODE:CURRENTHOMEDIRECTORY]", Request.ApplicationPath.TrimEnd('/'));
                }

                if (curHtml.Contains("[CODE:MODULEID]"))
                {
                    curHtml = curHtml.Replace("[CODE:MODULEID]", ModuleId.ToString());
                }

                // The module name is replaced unconditionally, because Replace on an absent token
                // leaves the text unchanged.
                curHtml = curHtml.Replace("[CODE:MODULENAME]", ModuleConfiguration.ModuleTitle);

                if (curHtml.Contains("[CODE:DNNLOCALIZATION:"))
                {
                    ReplaceBreadCrumbTokens(ref curHtml, null);
                }

                // Category and author tokens, query-string expressions and banner tokens are
                // replaced in this order. The banner pass adds to the bannerIds field by
                // reference.
                ReplaceCategoryTokens(ref curHtml);
                ReplaceAuthorTokens(ref curHtml);
                curHtml = TokenReplace.QueryStringExpressionReplacer(curHtml, Request.QueryString);
                curHtml = BannersController.ReplaceBannersModuleToken(Request, PortalId, ModuleId, PortalSettings.HomeDirectory, curHtml, 0, ref bannerIds);

                // Both DNN token passes depend on module settings and run last, so they also see
                // text inserted by the earlier replacements.
                if (((SettingsController.NewsSettings)GetModuleSettings()).ReplaceDNNSharpMyTokens)
                { curHtml = DNNSharpMyTokens.ReplaceTokens(curHtml, ModuleConfiguration, UserInfo); }

                if (((SettingsController.NewsSettings)GetModuleSettings()).ReplaceDNNTokens)
                { curHtml = TokenReplace.ReplaceDNNTokens(ModuleId, UserInfo, curHtml); }
            }
            // Also reached when curHtml is empty, which returns the empty string.
            return curHtml;
        }
    }

    #endregion

    }
}

/*
 * Drives the news module's page load. It decides whether the event registration form shows, makes
 * sure the page head carries a JSON settings meta element with the portal's Google API key, and
 * then either opens a single article or renders the article list. The list comes from a cache when
 * GetListFromCache succeeds; otherwise it is rendered fresh and its display flags are copied into
 * articleListCache. When pagination is not plain paging and items remain past the current range,
 * it registers a script and builds the inline script and load-more markup that fetch further
 * batches. Any exception except a thread abort is logged and swallowed, so the page still renders.
 */
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using System.Web.Script.Serialization;
using DotNetNuke.Entities.Users;
using DotNetNuke.UI.UserControls;
using System.Reflection;
using EvriRen.Modules.LanraVexNews.ListHelpers;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : EvriRen.Modules.LanraVexNews.Library.Core.NewsBase
    {
        /// <summary>
        /// Plain accessor pair over the selectedCategoryId field; neither adds checks, so any int,
        /// including zero or negative, is stored and returned as given.
        /// </summary>
        private int GetSelectedCategoryId()
        {
            return selectedCategoryId;
        }

        private void SetSelectedCategoryId(int value)
        {
            selectedCategoryId = value;
        }

        /// <summary>
        /// Work runs in a fixed order: event form visibility, head settings, then article or list
        /// output. Later steps read flags such as gallery, AddThis and comments, which the list
        /// rendering or the cache restore set earlier in the same call.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The form is shown only for an event article whose EventType has a value. A null
                // article, a non-event article or one without a type leaves the panel with Visible
                // false, so it is not rendered at all.
                if (this.GetCurrentArticle() != null && this.GetCurrentArticle().EventArticle && this.GetCurrentArticle().EventInfo.EventType.HasValue)
                {
                    pnlEventRegistrationForm.Style.Add("display", "inline");
                }
                else
                {
                    pnlEventRegistrationForm.Visible = false;
                }

                // Nothing below is rendered unless the module is visible and isReady is set;
                // otherwise only the comments panel is hidden.
                if (this.GetIsVisible() && isReady)
                {
                    // The resource manager is set first in this branch because GetResourceManager
                    // is used further down to register the paging script.
                    SetResourceManager(new ResourceManager(this.Page));

                    // Tracks whether a matching meta element already exists in the head, so that a
                    // second one is not added when it does.
                    bool settingsMetaFound = false;
                    foreach (Control headerControl in DefaultPage.Header.Controls)
                    {
                        // Controls are matched first by type name and then by Name. The cast
                        // assumes a type-name match means an HtmlMeta; a failed cast would end up
                        // in the catch below.
                        if (headerControl.GetType().Name == StringTable.StringLookup.Get(17352))
                        {
                            HtmlMeta settingsMeta = (HtmlMeta)headerControl;
                            if (settingsMeta.Name == StringTable.StringLookup.Get(17372))
                            {
                                settingsMetaFound = true;
                                JavaScriptSerializer serializer = new JavaScriptSerializer();
                                EdsJs.EdsJsSettings edsJsSettings = serializer.Deserialize<EdsJs.EdsJsSettings>(settingsMeta.Content);
                                // The existing content is left untouched when it does not
                                // deserialize, already holds a key, or the portal has no key. Only
                                // a missing key is filled in, and the loop stops at the first
                                // element with the matching name either way.
                                if (edsJsSettings == null || !string.IsNullOrEmpty(edsJsSettings.google.maps.api.key) || string.IsNullOrEmpty(GetPortalSettings().GoogleAPIKey))
                                    break;

                                edsJsSettings.google.maps.api.key = GetPortalSettings().GoogleAPIKey;
                                // Reserializing replaces the whole content string, so any JSON
                                // fields the settings type does not model are dropped by
                                // JavaScriptSerializer.
                                settingsMeta.Content = JsonExtensionsWeb.ToJson(edsJsSettings);
                                break;
                            }
                        }
                    }

                    if (!settingsMetaFound)
                    {
                        // When no element was found, a new one is built with the portal key. An
                        // empty string is used when the portal has none, so a null key never
                        // reaches the JSON.
                        HtmlMeta settingsMeta = new HtmlMeta();
                        settingsMeta.Name = StringTable.StringLookup.Get(17372);
                        string settingsName = StringTable.StringLookup.Get(17412);
                        string googleApiKey = string.IsNullOrEmpty(GetPortalSettings().GoogleAPIKey) ? "" : GetPortalSettings().GoogleAPIKey;
                        // Two fixed looked-up items go into the settings' item list.
                        List<string> settingsItems = new List<string>();
                        settingsItems.Add(StringTable.StringLookup.Get(17472));
                        settingsItems.Add(StringTable.StringLookup.Get(17492));
                        settingsMeta.Content = JsonExtensionsWeb.ToJson(new EdsJs.EdsJsSettings(settingsName, googleApiKey, settingsItems));
                        DefaultPage.Header.Controls.Add(settingsMeta);
                    }

                    // In article mode the article is opened only if it has not already been loaded
                    // in this request, which avoids loading it twice.
                    if (isArticleMode)
                    {
                        if (!isArticleLoaded)
                            OpenArticle(publicOpenArticleID, openArticleOptionalId);
                    }
                    else
                    {
                        // List mode hides the single-article panel and switches the dashboard to
                        // its list view before the list is rendered.
                        pnlViewArticle.Visible = false;
                        ConfigureUserDashBoard(NewsViewMode.List);

                        // With the DynamicModuleConatinerTitle setting on, the active filter wins
                        // over the module's configured content. If both are empty, the title stays
                        // as configured.
                        if (((SettingsController.NewsSettings)GetModuleSettings()).DynamicModuleConatinerTitle)
                        {
                            if (!string.IsNullOrEmpty(currentFilter))
                            {
                                this.ModuleConfiguration.ModuleTitle = currentFilter;
                            }
                            else if (!string.IsNullOrEmpty(this.ModuleContext.Configuration.Content))
                            {
                                this.ModuleConfiguration.ModuleTitle = this.ModuleContext.Configuration.Content;
                            }
                        }

                        // A null newsArticles skips caching, gallery and dynamic loading, and an
                        // empty list is rendered at the end instead.
                        if (newsArticles != null)
                        {
                            // On a cache hit the stored HTML, paging and flags are restored
                            // instead of rendering. Banner tokens are replaced on every request in
                            // both branches, and bannerIds is passed by reference so the call can
                            // update it.
                            if (GetListFromCache())
                            {
                                // Page size comes from the cached article count here and from
                                // listArticle.Count in the uncached branch.
                                SetPageSize(articleListCache.NumberOfListArticles);
                                litListContent.Text = BannersModuleIntegration.BannersController.ReplaceBannersModuleToken(Request, PortalId, ModuleId, PortalSettings.HomeDirectory, articleListCache.CachedContent, 0, ref bannerIds);

                                // An empty cached paging string means paging was not cached, so it
                                // is rebuilt from the query string and the total item count.
                                if (!string.IsNullOrEmpty(articleListCache.CachedPaging))
                                {
                                    litPaging.Text = articleListCache.CachedPaging;
                                }
                                else
                                {
                                    ArticleListPaging articleListPaging = new ArticleListPaging(Request.QueryString, ModuleId, GetModuleSettings(), newsArticles.AllItemsCountForPageing, GetUseFriendlyUrls(), TabId, PortalSettings.ActiveTab.TabName, PortalId, ControlResxFile);
                                    litPaging.Text = articleListPaging.GetPagingHTML();
                                }

                                // These flags are restored together with the cached HTML so that
                                // the gallery and script steps below behave as they did when the
                                // list was first rendered.
                                SetIncludeAddThis(articleListCache.IncludeAddThis);
                                SetAddThisProfileId(articleListCache.AddThisProfileId);
                                SetInitListComments(articleListCache.InitHtmlComments);
                                SetInitContactForm(articleListCache.InitContactForm);
                                SetInitAuthorFullInfo(articleListCache.InitAuthorFullInfo);
                                SetIncludeGallery(articleListCache.IncludeGravityGalleryInList);
                                SetInitOnePage(articleListCache.InitSecondaryList);
                            }
                            else
                            {
                                // The list is rendered from listArticle, with
                                // AllItemsCountForPageing passed as the total across all pages.
                                SetPageSize(newsArticles.listArticle.Count);
                                litListContent.Text = BannersModuleIntegration.BannersController.ReplaceBannersModuleToken(Request, PortalId, ModuleId, PortalSettings.HomeDirectory, RenderArticleList(newsArticles.listArticle, newsArticles.AllItemsCountForPageing), 0, ref bannerIds);

                                // The flags are read after RenderArticleList so the cached values
                                // reflect this rendering; only the flags are written to the cache
                                // object here.
                                if (GetStoreListInCache())
                                {
                                    articleListCache.IncludeAddThis = GetIncludeAddThis();
                                    articleListCache.AddThisProfileId = GetAddThisProfileId();
                                    articleListCache.InitContactForm = GetInitContactForm();
                                    articleListCache.InitAuthorFullInfo = GetInitAuthorFullInfo();
                                    articleListCache.IncludeGravityGalleryInList = GetIncludeGallery();
                                    articleListCache.InitSecondaryList = GetInitOnePage();
                                    articleListCache.InitHtmlComments = GetInitListComments();
                                }
                            }

                            // PrettyPhoto and BlueSlideShow use the lightbox scripts. ColorBox
                            // uses the ColorBox scripts on desktop and falls back to the lightbox
                            // scripts on mobile devices. Other lightbox types, or missing gallery
                            // settings, load neither.
                            if (GetIncludeGallery())
                            {
                                GravityGallerySettings gallerySettings = null;
                                edsCacheManager.GetGravityGallerySettingsFromCache(ref gallerySettings, ((SettingsController.NewsSettings)GetModuleSettings()).UseGalleryDefault, PortalId, ModuleId, null);
                                if (gallerySettings != null)
                                {
                                    if (gallerySettings.GalleryLightbox == GalleryLightboxType.PrettyPhoto || gallerySettings.GalleryLightbox == GalleryLightboxType.BlueSlideShow)
                                    {
                                        SetLoadLightBoxScripts(true);
                                    }
                                    else if (gallerySettings.GalleryLightbox == GalleryLightboxType.ColorBox)
                                    {
                                        if (GetIsMobileDevice())
                                            SetLoadLightBoxScripts(true);
                                        else
                                            SetLoadColorBoxScripts(true);
                                    }
                                }
                            }

                            // Dynamic loading is set up only when pagination is not Paged and more
                            // items exist than the current range ends at. For example, 25 items
                            // with ItemsTo 10 qualifies, while 10 items with ItemsTo 10 does not.
                            if (((SettingsController.NewsSettings)GetModuleSettings()).MainNewsPaginationType != MainNewsPaginationType.Paged && newsArticles.AllItemsCountForPageing > listRange.ItemsTo)
                            {
                                string queryStringJson = StringTable.StringLookup.Get(17508);
                                JavaScriptSerializer serializer = new JavaScriptSerializer();
                                // Every query string key except three excluded ones is copied in,
                                // compared in lower case, and null or empty keys are skipped.
                                // JavaScriptSerializer quotes both key and value and escapes any
                                // quotes inside them.
                                foreach (string key in Request.QueryString.AllKeys)
                                {
                                    if (!string.IsNullOrEmpty(key)
                                        && key.ToLowerInvariant() != StringTable.StringLookup.Get(17514)
                                        && key.ToLowerInvariant() != StringTable.StringLookup.Get(17534)
                                        && key.ToLowerInvariant() != StringTable.StringLookup.Get(17548))
                                    {
                                        queryStringJson = string.Concat(new string[] { queryStringJson, serializer.Serialize(key), StringTable.StringLookup.Get(2752), serializer.Serialize(Request.QueryString[key]), StringTable.StringLookup.Get(3248) });
                                    }
                                }

                                // Portal, tab and module ids, the page title with one substring
                                // replaced, the locale only when one is set, and the batch size
                                // are then appended to close the object.
                                queryStringJson = string.Concat(new object[] {
                                    queryStringJson,
                                    StringTable.StringLookup.Get(17568), PortalId, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(17590), TabId, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(17606), ModuleId, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(17628), DefaultPage.Title.Replace(StringTable.StringLookup.Get(17654), StringTable.StringLookup.Get(17660)), StringTable.StringLookup.Get(17668),
                                    string.IsNullOrEmpty(GetCurrentLocale()) ? "" : string.Concat(StringTable.StringLookup.Get(17676), GetCurrentLocale(), StringTable.StringLookup.Get(17668)),
                                    StringTable.StringLookup.Get(17704), listRange.NumberOfItemsToList, StringTable.StringLookup.Get(17750) });

                                // The script path is built from _ControlPath, so it resolves
                                // relative to this control's folder.
                                GetResourceManager().RegisterScript(string.Concat(this._ControlPath, StringTable.StringLookup.Get(17756)));

                                // The start offset passed is ItemsFrom plus NumberOfItemsToList,
                                // for example 0 + 10 = 10. Booleans go through
                                // ToString().ToLower(), so True becomes the literal true. The
                                // comments flag is true only when list comments are initialized
                                // and CAPTCHA is enabled. InfiniteScroll selects one looked-up
                                // string and any other non-paged type selects the other.
                                this.includeGetNewsArticlesJS = string.Concat(new object[] {
                                    StringTable.StringLookup.Get(17874),
                                    StringTable.StringLookup.Get(17926), ModuleId, StringTable.StringLookup.Get(17946),
                                    StringTable.StringLookup.Get(18048), listRange.ItemsFrom + listRange.NumberOfItemsToList, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(17704), listRange.NumberOfItemsToList, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(18084), queryStringJson, StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(18102), this._ControlPath, StringTable.StringLookup.Get(18128),
                                    StringTable.StringLookup.Get(18168), ModuleId, StringTable.StringLookup.Get(17668),
                                    StringTable.StringLookup.Get(18282),
                                    ((SettingsController.NewsSettings)GetModuleSettings()).MainNewsPaginationType == MainNewsPaginationType.InfiniteScroll ? StringTable.StringLookup.Get(18332) : StringTable.StringLookup.Get(18318),
                                    StringTable.StringLookup.Get(18344), GetIncludeAddThis().ToString().ToLower(), StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(18368), GetAddThisProfileId(), StringTable.StringLookup.Get(17668),
                                    StringTable.StringLookup.Get(18412), (GetInitListComments() && ((SettingsController.NewsSettings)GetModuleSettings()).EnableCAPTCHA).ToString().ToLower(), StringTable.StringLookup.Get(3248),
                                    StringTable.StringLookup.Get(18442), ModuleId, StringTable.StringLookup.Get(18464),
                                    StringTable.StringLookup.Get(18464) });

                                // The button text depends on whether more than one batch remains.
                                // With 25 items, ItemsTo 10 and a batch of 10, 15 remain and the
                                // first text is used; with 18 items only 8 remain and the second
                                // text is used.
                                int remainingArticles = newsArticles.AllItemsCountForPageing - listRange.ItemsTo;
                                string loadMoreText = null;
                                if (remainingArticles > listRange.NumberOfItemsToList)
                                {
                                    // Localized text falls back to a built-in string when the
                                    // resource lookup returns null; the loading text below follows
                                    // the same pattern.
                                    loadMoreText = Localization.GetString(StringTable.StringLookup.Get(18474), MainControlResxFile);
                                    if (loadMoreText == null)
                                        loadMoreText = StringTable.StringLookup.Get(18528);
                                }
                                else
                                {
                                    loadMoreText = Localization.GetString(StringTable.StringLookup.Get(18602), MainControlResxFile);
                                    if (loadMoreText == null)
                                        loadMoreText = StringTable.StringLookup.Get(18672);
                                }

                                string loadingText = Localization.GetString(StringTable.StringLookup.Get(18724), MainControlResxFile);
                                if (loadingText == null)
                                    loadingText = StringTable.StringLookup.Get(18794);

                                liDynamicScrollingMarkup.Visible = true;
                                // The load-more text is formatted with the remaining count as
                                // argument 0 and the batch size as argument 1. For example, 15
                                // remaining with a batch of 10 fills those two slots with 15 and
                                // 10.
                                liDynamicScrollingMarkup.Text = string.Concat(new object[] {
                                    StringTable.StringLookup.Get(18818), ModuleId, StringTable.StringLookup.Get(18900),
                                    StringTable.StringLookup.Get(19044),
                                    StringTable.StringLookup.Get(19170),
                                    StringTable.StringLookup.Get(3538), string.Format(loadMoreText, remainingArticles, listRange.NumberOfItemsToList), StringTable.StringLookup.Get(4016),
                                    StringTable.StringLookup.Get(4016),
                                    StringTable.StringLookup.Get(19242), loadingText, StringTable.StringLookup.Get(19316),
                                    StringTable.StringLookup.Get(19348),
                                    StringTable.StringLookup.Get(19370) });
                            }
                        }
                        else
                        {
                            // With no article data, the list renderer is called with a null list
                            // and a zero total.
                            litListContent.Text = RenderArticleList(null, 0);
                        }
                    }
                }
                else
                {
                    pnlAddComments.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // ASP.NET raises ThreadAbortException on Response.Redirect or Response.End. Its
                // message is excluded so those request endings are not logged, while every other
                // exception is logged with the user id and portal settings and then swallowed.
                if (ex.Message != "Thread was being aborted.") DataAccess.LogException(ex, StringTable.StringLookup.Get(19440), base.UserId, PortalSettings);
            }
        }
    }
}

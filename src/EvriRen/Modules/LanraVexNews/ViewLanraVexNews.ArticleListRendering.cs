/*
 * Builds the HTML for a news article list and prepares the text and validators of the popup form
 * for contacting an author. RenderArticleList reads a list template from disk and writes the
 * paging HTML into litPaging. It then joins the template output, the breadcrumbs, the HTML for
 * each article from ArticleList and a block of categories, placing the categories by where a
 * "<!--Custom:" marker sits in the template. Finally it fills the "[REPLACE]" count, can store the
 * result in the list cache, and passes the flags gathered by ArticleList to the Set… methods that
 * decide which scripts and popups the page needs. BindContactForm fills the form's labels, default
 * subject, validator messages and optional fields from the main resx file, and adds client script
 * for the agreement checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvriRen.Modules.LanraVexNews.ListHelpers;
using EvriRen.Modules.LanraVexNews.Tokens;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Common.View;

namespace EvriRen.Modules.LanraVexNews
{

	public partial class ViewLanraVexNews : Library.Core.NewsBase
	{

		#region methods

		#region news list

        /// <summary>
        /// articles may be null, in which case no article HTML is written; articlesCountForPaging
        /// is the total that paging counts, which need not equal articles.Count.
        /// </summary>
        private string RenderArticleList(System.Collections.Generic.List<Article> articles, int articlesCountForPaging)
        {
            // Paging is built first, and its HTML goes into litPaging as a side effect; the same
            // litPaging.Text is stored in the cache further down.
            ArticleListPaging paging = new ArticleListPaging(Request.QueryString, ModuleId, GetModuleSettings(), articlesCountForPaging, GetUseFriendlyUrls(), TabId, this.PortalSettings.ActiveTab.TabName, this.PortalId, ControlResxFile);
            litPaging.Text = paging.GetPagingHTML();

            string template = "";
            // The template path is _ControlPath + "Templates/" + TemplatesFolder + "/" +
            // ArticleListTheme, mapped to a disk path and read whole into one string.
            template = FileHelper.ReadFile(Server.MapPath(this._ControlPath + "Templates/" + GetModuleSettings().TemplatesFolder + "/" + GetModuleSettings().ArticleListTheme));

            StringBuilder sb = new StringBuilder();
            // ArticleList gets the same template and renders each article; the flags it sets while
            // rendering are read at the end of this method.
            ArticleList articleList = new ArticleList(this.Request, this.PortalSettings, this.UserInfo, GetPortalSettings(), GetModuleSettings(), GetPermissions(), new UrlMeta(TabId, ModuleId), new RequestControlMeta(GetControlType(), TabId, ModuleId, GetModuleSettings().ShowAllCategories), GetModuleSettings().TokenAnalizerOptions(), GetListFilter(), _ControlPath, GetPageSize(), GetCurrentLocale(), GetSocialQueryString(), ControlResxFile, EventRegistrationResxFile, MainControlResxFile, CommentsResxFile, false, template);

            // Zero-based position of each article, shared by the table and plain layouts.
            int index = 0;
            // customStart and customEnd stay -1 when there is no custom marker. Once customEnd is
            // set, each place that renders categories resets it to -1 first, so categories are
            // written at most once.
            int customStart = -1;
            int customEnd = -1;

            if (GetControlType() == NewsControlType.NormalView)
            {
                // Only the first "<!--Custom:" in the template is looked at, and only in normal
                // view.
                customStart = template.IndexOf("<!--Custom:");

                if (customStart != -1)
                {
                    customEnd = template.IndexOf("-->", customStart);
                }

                // The categories go at the first checkpoint that comes after the end of the
                // marker. The checkpoints are, in order, Content="[NEWSCOUNT]", [START_LIST],
                // [END_LIST] and [END_HTML], with the end of the output as the last one. For
                // example, a marker ending at 120 with NEWSCOUNT at 300 puts the categories before
                // everything else. If NEWSCOUNT is absent, IndexOf gives -1, the test fails, and a
                // later checkpoint is tried.
                if (customEnd != -1 && customEnd < template.IndexOf("Content=\"[NEWSCOUNT]"))
                {
                    customEnd = -1;
                    sb.Append(RenderCategories(template));
                }

                string breadCrumbs = string.Empty;
                // Breadcrumbs are built only for a selected category id above zero; otherwise the
                // hidden field holds an empty value.
                if (GetSelectedCategoryId() > 0)
                {
                    breadCrumbs = BuildBreadCrumbs(template, GetSelectedCategoryId());
                }
                // The breadcrumbs string is placed as it is into the value attribute of the hidden
                // input hdListEdn.
                sb.Append("<input type=\"hidden\" id=\"hdListEdn\" value=\"" + breadCrumbs + "\" />");
            }

            // RenderTemplate sets this flag through ref; while it stays false, this method writes
            // its own wrapper div around the articles.
            bool wrapperRendered = false;

            sb.Append(RenderTemplate(template, articles, ref wrapperRendered));

            if (GetControlType() == NewsControlType.NormalView)
            {
                if (customEnd != -1 && customEnd < template.IndexOf("[START_LIST]"))
                {
                    customEnd = -1;
                    sb.Append(RenderCategories(template));
                }

                // In normal view, the output of RenderCategory is placed between the [START_LIST]
                // and [END_LIST] checks.
                sb.Append(RenderCategory(template));

                if (customEnd != -1 && customEnd < template.IndexOf("[END_LIST]"))
                {
                    customEnd = -1;
                    sb.Append(RenderCategories(template));
                }
            }

            if (!wrapperRendered)
            {
                // The default wrapper's id joins "NewsItemIndex" with ModuleId, so two list
                // modules on one page get different ids.
                sb.Append("<div class=\"Normal\" id=\"NewsItemIndex" + ModuleId + "\">");
            }

            if (articles != null)
            {
                if (GetModuleSettings().DisplayAsTable)
                {
                    sb.Append("<table class=\"EDNNTable\"><tr>");

                    int column = 0;
                    // A PostColumns value below 1 is written back into the settings object as 1,
                    // so the counter below always wraps.
                    if (GetModuleSettings().PostColumns < 1)
                        GetModuleSettings().PostColumns = 1;
                    // Example with PostColumns 3 and 7 articles: the first three cells fill row
                    // one, the fourth starts a new row with column reset to 1, and the rows hold
                    // 3, 3 and 1 cells. The last row is not padded.
                    foreach (Article art in articles)
                    {
                        if (GetModuleSettings().PostColumns > column)
                        {
                            sb.Append("<td style=\"width:" + GetModuleSettings().ColumnWidth + "\">");
                            column = column + 1;
                        }
                        else
                        {
                            sb.Append("</tr><tr><td style=\"width:" + GetModuleSettings().ColumnWidth + "\">");
                            column = 1;
                        }

                        // Each article is rendered by ArticleList with its running index and the
                        // default page title.
                        sb.Append(articleList.GetHTMLDisplayListBySettings(art, index, this.UserInfo, DefaultPage.Title, this.PortalSettings, false));
                        index++;
                        sb.Append("</td>");
                    }
                    sb.Append("</tr></table>");
                }
                else
                {
                    foreach (Article art in articles)
                    {
                        sb.Append(articleList.GetHTMLDisplayListBySettings(art, index, this.UserInfo, DefaultPage.Title, this.PortalSettings, false));
                        index++;
                    }
                }
            }

            if (!wrapperRendered)
            {
                sb.Append("</div>");
            }

            if (GetControlType() == NewsControlType.NormalView && customEnd != -1 && customEnd < template.IndexOf("[END_HTML]"))
            {
                customEnd = -1;
                sb.Append(RenderCategories(template));
            }

            // The second RenderTemplate call has no flag, and its output comes after the article
            // list.
            sb.Append(RenderTemplate(template, articles));

            // This is the last fallback: a marker found in normal view whose end came after every
            // checkpoint still gets its categories, at the very end.
            if (GetControlType() == NewsControlType.NormalView && customEnd != -1)
            {
                customEnd = -1;
                sb.Append(RenderCategories(template));
            }

            // The whole builder is turned into a string once, only to check for the placeholder.
            if (sb.ToString().Contains("[REPLACE]"))
            {
                // The total count is used only when the news URL parameter is in the query string
                // and newsArticles is set; otherwise every "[REPLACE]" becomes "0".
                if (Request.QueryString[NewsUrlParameter] != null && this.newsArticles != null)
                {
                    sb.Replace("[REPLACE]", this.newsArticles.AllItemsCountForPageing.ToString());
                }
                else
                {
                    sb.Replace("[REPLACE]", "0");
                }
            }

            //if list is cached then cache text and paging
            if (GetStoreListInCache())
            {
                //cache list
                this.articleListCache.CachedContent = sb.ToString();
                // Paging HTML is cached only when paging left cleanQueryString empty, so a paged
                // request caches only the list content.
                if (string.IsNullOrEmpty(paging.cleanQueryString))//don't cache paging if request is paged
                    this.articleListCache.CachedPaging = litPaging.Text;
                // The cache object stored under the list key holds the content and, when set, the
                // paging HTML.
                edsCacheManager.SetCache(GetListCacheKey(), this.articleListCache);
            }

            // The flags are ORed with those already set on the control, so the contact form and
            // author info stay enabled even if this list did not ask for them.
            SetInitContactForm(articleList.initContactForm || this.contactFormLoaded);

            SetInitAuthorFullInfo(articleList.initAuthorFullInfo || this.authorInfoLoaded);

            SetIncludeAddThis(articleList.includeAddThis);

            SetAddThisProfileId(articleList.addThisProfileId);

            SetInitListComments(articleList.initHtmlComments);

            SetIncludeGallery(articleList.initGravityGallery);

            return sb.ToString();
        }

        #region article list

        /// <summary>
        /// Returns an empty string when there are no categories; this.categories must not be null.
        /// ReplaceCategoryTokens gets the custom comment delimiters and the template before the
        /// ViewHtml of each category is read.
        /// </summary>
        private string RenderCategories(string template)
        {
            if (this.categories.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            #region aditional code of list
            ReplaceCategoryTokens(ref this.categories, "<!--Custom:", "-->", template);
            #endregion

            // Same wrapping as the article table: with PostColumns 2 and 5 categories, the rows
            // hold 2, 2 and 1 cells. Unlike the article table, PostColumns is not forced to at
            // least 1 here.
            if (GetModuleSettings().DisplayAsTable)
            {
                sb.Append("<table class=\"EDNNTable\"><tr>");

                int column = 0;
                foreach (Categories.CatalogCategory articleCategory in this.categories)
                {
                    if (column < GetModuleSettings().PostColumns)
                    {
                        column++;
                        sb.Append("<td>");
                    }
                    else
                    {
                        sb.Append("</tr><tr><td>");
                        column = 1;
                    }

                    sb.Append(articleCategory.ViewHtml);

                    sb.Append("</td>");
                }

                sb.Append("</tr>");
                sb.Append("</table>");
            }
            else
            {
                sb.Append("<div class=\"catalogArticle\">");

                // The copied block starts at "<!-- START CATEGORIES -->", includes that marker,
                // and stops just before "<!-- END CATEGORIES -->". The end marker is searched for
                // only after the start marker, and the block is written before the categories.
                if (template.Contains("<!-- START CATEGORIES -->") && template.Contains("<!-- END CATEGORIES -->"))
                {
                    string categoriesHtml = template.Substring(template.IndexOf("<!-- START CATEGORIES -->"));
                    categoriesHtml = categoriesHtml.Substring(0, categoriesHtml.IndexOf("<!-- END CATEGORIES -->"));
                    sb.AppendLine(categoriesHtml);
                }

                foreach (Categories.CatalogCategory articleCategory in this.categories)
                {
                    sb.Append(articleCategory.ViewHtml);
                }

                // The "<!-- START TEMPLATE -->" block is cut out the same way and written after
                // the categories, inside the same div.
                if (template.Contains("<!-- START TEMPLATE -->") && template.Contains("<!-- END TEMPLATE -->"))
                {
                    string templateHtml = template.Substring(template.IndexOf("<!-- START TEMPLATE -->"));
                    templateHtml = templateHtml.Substring(0, templateHtml.IndexOf("<!-- END TEMPLATE -->"));
                    sb.AppendLine(templateHtml);
                }

                sb.Append("</div>");
            }

            return sb.ToString();
        }

        #endregion

        #region form contact author

        /// <summary>
        /// Inicia los textos y literales en el popup formulario de contacto del autor
        /// </summary>
        private void BindContactForm()
        {
            #region defaults for subject and messages
            // With the title option on, the subject becomes the current article's title only if
            // there is a current article; with no article, the subject is left as it was. With the
            // option off, the module's own key "ContactForm_Subject" + ModuleId is tried first,
            // then the shared "ContactForm_Subject.Text". If both are empty, the subject is left
            // as it was.
            if (GetModuleSettings().ContactFormAddArticleTitleToSubject && GetCurrentArticle() != null)
                this.tbContactFormSubject.Text = GetCurrentArticle().Title;
            else if (!GetModuleSettings().ContactFormAddArticleTitleToSubject)
            {
                //now try to load from resx
                string messageText = DotNetNuke.Services.Localization.Localization.GetString("ContactForm_Subject" + ModuleId + ".Text", MainControlResxFile);

                if (!String.IsNullOrEmpty(messageText))
                    this.tbContactFormSubject.Text = messageText;
                else
                {
                    messageText = DotNetNuke.Services.Localization.Localization.GetString("ContactForm_Subject.Text", MainControlResxFile);
                    if (!string.IsNullOrEmpty(messageText))
                        this.tbContactFormSubject.Text = messageText;
                }
            }
            
            #endregion
                        
            #region literals
            this.lblContactFormTitle.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactForm_Title.Text", MainControlResxFile);
            this.lblContactFormYourName.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormYourName.Text", MainControlResxFile);
            this.lblContactFormYourEmail.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormYourEmail.Text", MainControlResxFile);
            this.lblContactFormSubject.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormSubject.Text", MainControlResxFile);
            this.lblContactFormMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormMessage.Text", MainControlResxFile);
            #endregion 

            #region validation
            // Each chained assignment gives one localized message to two validators on the same
            // field.
            this.revValidEmail.ErrorMessage = this.rfvPleaseEmail.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormValidEmail.Text", MainControlResxFile);
            this.rfvPleaseSubject.ErrorMessage = this.cvEmailSubject.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormPleaseSubject.Text", MainControlResxFile); ;
            this.rfvPleaseName.ErrorMessage = this.cvYourName.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormPleaseYourName.Text", MainControlResxFile);
            
            this.rfvPleaseMessage.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormPleaseMessage.Text", MainControlResxFile);
            // The compare validators for name, email and subject compare against the same resource
            // strings that are used for the matching labels.
            this.cvYourName.ValueToCompare = DotNetNuke.Services.Localization.Localization.GetString("ContactFormYourName.Text", MainControlResxFile);

            this.cvYourEmail.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("PleaseEmailValidate.Text", MainControlResxFile);
            this.cvYourEmail.ValueToCompare = DotNetNuke.Services.Localization.Localization.GetString("ContactFormYourEmail.Text", MainControlResxFile);
            this.cvEmailSubject.ValueToCompare = DotNetNuke.Services.Localization.Localization.GetString("ContactFormSubject.Text", MainControlResxFile);
            #endregion

            #region EnableVisibleAndRequired

            // Each optional field follows the same pattern: when visible, its div is shown and its
            // label is set. A required field then gets its validator message; one that is not
            // required has its validator disabled. Fields that are not visible are left as they
            // are.
            if (GetModuleSettings().ContactFormCompanyVisible)
            {
                divContactFormCompany.Visible = true; //label and field
                this.lblContactFormCompany.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCompany.Text", this.MainControlResxFile); //ContactFormCompany.Text

                if (GetModuleSettings().ContactFormCompanyRequired)
                {
                    this.rfvContactFormCompany.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCompanyRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormCompany.Enabled = false;
                }
            }

            if (GetModuleSettings().ContactFormStreetVisible)
            {
                divContactFormStreet.Visible = true; //label and field
                this.lblContactFormStreet.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormStreet.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormStreetRequired)
                {
                    this.rfvContactFormStreet.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormStreetRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormStreet.Enabled = false;
                }
            }

            if (GetModuleSettings().ContactFormCityVisible)
            {
                divContactFormCity.Visible = true;  //label and field
                this.lblContactFormCity.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCity.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormCityRequired)
                {
                    this.rfvContactFormCity.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCityRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormCity.Enabled = false;
                }
            }
            
            if (GetModuleSettings().ContactFormRegionVisible)
            {
                divContactFormRegion.Visible = true; //label and field
                this.lblContactFormRegion.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormRegion.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormRegionRequired)
                {
                    this.rfvContactFormRegion.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormRegionRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormRegion.Enabled = false;
                }
            }
            if (GetModuleSettings().ContactFormCountryVisible)
            {
                divContactFormCountry.Visible = true; //label and field
                this.lblContactFormCountry.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCountry.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormCountryRequired)
                {
                    this.rfvContactFormCountry.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCountryRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormCountry.Enabled = false;
                }
            }
            if (GetModuleSettings().ContactFormPostalCodeVisible)
            {
                divContactFormPostalCode.Visible = true; //label and field
                this.lblContactFormPostalCode.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormPostalCode.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormPostalCodeRequired)
                {
                    this.rfvContactFormPostalCode.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormPostalCodeRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormPostalCode.Enabled = false;
                }
            }

            if (GetModuleSettings().ContactFormTelephoneVisible)
            {
                divContactFormTelephone.Visible = true;
                this.lblContactFormTelephone.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormTelephone.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormTelephoneRequired)
                {
                    this.rfvContactFormTelephone.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormTelephoneRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormTelephone.Enabled = false;
                }
            }
            
            if (GetModuleSettings().ContactFormMobileVisible)
            {
                divContactFormMobile.Visible = true;
                this.lblContactFormMobile.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormMobile.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormMobileRequired)
                {
                    this.rfvContactFormMobile.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormMobileRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormMobile.Enabled = false;
                }
            }
            
            if (GetModuleSettings().ContactFormWebsiteVisible)
            {
                divContactFormWebsite.Visible = true;
                this.lblContactFormWebsite.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormWebsite.Text", this.MainControlResxFile);

                if (GetModuleSettings().ContactFormWebsiteRequired)
                {
                    this.rfvContactFormWebsite.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormWebsiteRequired.Text", this.MainControlResxFile);
                }
                else
                {
                    this.rfvContactFormWebsite.Enabled = false;
                }
            }

            if(GetModuleSettings().ContactFormTermsAndConditionsAgreement)
            {
                divContactFormTermsAndConditionsAgreement.Visible = true;
                string formTCA = DotNetNuke.Services.Localization.Localization.GetString("ContactFormTermsAndConditionsAgreement.Text", MainControlResxFile);
                // The portal's privacy page and terms page URL tokens are replaced inside the
                // agreement text before it is shown.
                TokenReplace.ReplaceDNNPrivacyPageUrlToken(ref formTCA, PortalSettings);
                TokenReplace.ReplaceDNNTermsPageUrlToken(ref formTCA, PortalSettings);
                this.lblContactFormTermsAndConditionsAgreement.Text = formTCA;
                this.cvContactFormTermsAndConditionsAgreement.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormTermsAndConditionsAgreementValidation.Text", this.MainControlResxFile);

                // Appends one line of script that adds the checkbox element to Page_Validators,
                // but only when Page_ClientValidate exists on the page. The string builds up, so
                // both agreements can add a line.
                includeContactAuthorAgreementValidationJs = includeContactAuthorAgreementValidationJs + "\nif(typeof Page_ClientValidate == 'function') Page_Validators[Page_Validators.length] = document.getElementById('" + cbContactFormTermsAndConditionsAgreement.ClientID + @"');";
            }

            if(GetModuleSettings().ContactFormEmailUseAgreement)
            {
                divContactFormEmailUseAgreement.Visible = true;
                this.lblContactFormEmailUseAgreement.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormEmailUseAgreement.Text", MainControlResxFile);
                this.cvContactFormEmailUseAgreement.ErrorMessage = DotNetNuke.Services.Localization.Localization.GetString("ContactFormEmailUseAgreementValidation.Text", this.MainControlResxFile);
                includeContactAuthorAgreementValidationJs = includeContactAuthorAgreementValidationJs + "\nif(typeof Page_ClientValidate == 'function') Page_Validators[Page_Validators.length] = document.getElementById('" + cbContactFormEmailUseAgreement.ClientID + @"');";
            }

            // The captcha row is shown only when the module enables it and the portal has both a
            // reCAPTCHA site key and a secret key that are not empty.
            if (GetModuleSettings().ContactFormEnableCaptcha && !string.IsNullOrEmpty(GetPortalSettings().GoogleRecaptchaSiteKey) && !string.IsNullOrEmpty(GetPortalSettings().GoogleRecaptchaSecretKey))
            {
                this.lblContactFormCaptcha.Text = DotNetNuke.Services.Localization.Localization.GetString("ContactFormCaptcha.Text", MainControlResxFile);
                divContactFormCaptcha.Visible = true;
            }
            #endregion

            #region labels
            // The send button's text also comes from the main control resx file.
            this.btnSendContactEmail.Text = DotNetNuke.Services.Localization.Localization.GetString("Send.Text", MainControlResxFile);
            #endregion

        }
        #endregion 

        #endregion

        #endregion
	}
}

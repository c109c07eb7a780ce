/*
 * Runs at pre-render time for the news module view and assembles everything the page needs on the
 * client. It decides which reCAPTCHA widgets apply, registers script and style files through the
 * UI helper, and picks and loads a theme. It builds inline JavaScript strings in the class's
 * include* fields, then sets up the event-registration and custom-field controls. Most steps
 * depend on two things: whether GetCurrentArticle returns an article (details view) or null (list
 * view), and on the module and portal settings. An empty theme name or any exception stops the
 * rest of the work.
 */
using System;
using System.IO;
using System.Text;
using System.Net.Mail;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Net.Mime;
using System.Web.Security;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using DotNetNuke.Services.Localization;
using System.Data.SqlTypes;
using System.Web.Services;
using DotNetNuke.Entities.Users;
using System.Reflection;
using EvriRen.Modules.LanraVexNews.Library.Core;
using Newtonsoft.Json;
using EvriRen.Modules.LanraVexNews.Library.Data;
namespace EvriRen.Modules.LanraVexNews
{
    using StringHelpers = EvriRen.StringHelpers.StringHelpers;
    public partial class ViewLanraVexNews : NewsBase
    {
        #region  events

        /// <summary>
        /// Because this runs in PreRender, postback handlers have already run, so control
        /// visibility (such as pnlAddComments) and hidden-field values reflect the final state for
        /// this request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // One try block covers the whole method. An exception at any step skips every later
            // step, and the catch at the end logs it.
            try
            {
                #region Load Contact Form Js 
                // Stays false unless the contact form is initialised. The captcha blocks below can
                // therefore rely on lanraVexnewsVar.contactform existing on the client whenever
                // this flag is true.
                bool IsCaptchaContactFormEnabled = false;
                if (this.GetInitContactForm())
                {
                    // The contact-form captcha needs the module's ContactFormEnableCaptcha setting
                    // plus both the reCAPTCHA site key and secret key. If either key is empty, the
                    // form renders without a captcha.
                    IsCaptchaContactFormEnabled = (((SettingsController.NewsSettings)this.GetModuleSettings()).ContactFormEnableCaptcha
                                                        && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSiteKey) && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSecretKey));
                    pnlContactForm.Visible = true;
                    // The module id is added as a second class, so pages with several instances of
                    // the module can style or target each contact form separately.
                    pnlContactForm.CssClass = "lanravexnews-contactForm " + this.ModuleId;
                    this.BindContactForm();

                    // Declares lanraVexnewsVar if no earlier script did, then creates the
                    // contactform object. The control ClientIDs are embedded so the client
                    // callback can hide the input panel and show the sent-message panel after a
                    // successful submit.
                    this.includeContactFormInitJs = @"var lanraVexnewsVar= lanraVexnewsVar ||{}  
                                                lanraVexnewsVar.contactform={
                                                        resetSettingsAfterSuccessSubmit:false,
                                                        captchaResponseHiddenFieldClientId: '" + this.hfContactFormID.ClientID + @"',
                                                        onShowContactControlMessageSuccessSubmitVisible: function () { jQuery('#" + this.pnlContactInputForm.ClientID + @"').css('display', 'none'); jQuery('#" + this.pnlContactFormMessageSent.ClientID
                                                        + StringTable.StringLookup.Get(20042) + this.lblContactFormTitle.ClientID + StringTable.StringLookup.Get(20136);
                }
                #endregion

                #region  Load Js for captcha for Comment and Event Registration

                // True only for an article in details view whose event type is Registration, with
                // the portal's EventRegistrationEnableCaptcha set and both reCAPTCHA keys present.
                bool IsCaptchaEventRegistrationEnabled = false;

                // A comment captcha applies when comments can be added or listed, EnableCAPTCHA is
                // on, and both keys are non-empty. These are the same key checks used by the other
                // two captcha flags.
                bool IsCaptchaPageComment = (pnlAddComments.Visible || this.GetInitListComments()) && (((SettingsController.NewsSettings)this.GetModuleSettings()).EnableCAPTCHA && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSiteKey)) && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSecretKey);

                // The EventType null check comes before the byte comparison. A non-registration
                // event, or a missing type, leaves the flag false.
                if (this.GetCurrentArticle() != null 
                    && this.GetCurrentArticle().EventArticle 
                    && this.GetCurrentArticle().EventInfo.EventType != null 
                    && this.GetCurrentArticle().EventInfo.EventType == (byte)EventArticleType.Registration
                    && this.GetPortalSettings().EventRegistrationEnableCaptcha
                    && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSiteKey) 
                    && !string.IsNullOrEmpty(this.GetPortalSettings().GoogleRecaptchaSecretKey))
                {
                    IsCaptchaEventRegistrationEnabled = true;
                }

                // The reCAPTCHA script fragment is built only when at least one of the three forms
                // needs a captcha, so pages without one get no reCAPTCHA code.
                if (IsCaptchaContactFormEnabled || IsCaptchaPageComment || IsCaptchaEventRegistrationEnabled)
                {
                    string captchaToken = "";

                    if (IsCaptchaContactFormEnabled)
                    {
                        // Appends to, rather than replaces, includeGoogleRecaptchJs. It sets the
                        // client flag and points the contact form at the hidden field that
                        // receives the captcha response.
                        this.includeGoogleRecaptchJs +=
                                                        @"
                            lanraVexnewsVar.recaptcha.contactForm=true;
                            lanraVexnewsVar.contactform.captchaResponseHiddenFieldClientId ='" + hfContactFormCaptchaResponse.ClientID
                            + StringTable.StringLookup.Get(20710) + hfContactFormCaptchaResponse.ClientID + StringTable.StringLookup.Get(20920);
                    }

                    // The same pattern as the contact form, but it writes into
                    // lanraVexnewsVar.eventregistrationForm and uses its own hidden field for the
                    // response.
                    if (IsCaptchaEventRegistrationEnabled)
                    {
                        this.includeGoogleRecaptchJs +=
                                                       @"
                            lanraVexnewsVar.recaptcha.eventRegistration=true;
                            lanraVexnewsVar.eventregistrationForm.captchaResponseHiddenFieldClientId ='" + hfEventRegistrationCaptchaResponse.ClientID
                            + StringTable.StringLookup.Get(20710) + hfEventRegistrationCaptchaResponse.ClientID + StringTable.StringLookup.Get(20920);
                    }

                    // The portal site key goes through DataAccess.DecodeData, and the result is
                    // spliced into every render fragment below. All enabled widgets therefore
                    // share one key value.
                    captchaToken = DataAccess.DecodeData(this.GetPortalSettings().GoogleRecaptchaSiteKey
                                                           , StringTable.StringLookup.Get(21556)
                                                           , StringTable.StringLookup.Get(21624)
                                                           , StringTable.StringLookup.Get(21660)
                                                           , 2, ".", 128);

                    // The fragment has one outer part plus a render part for each enabled captcha.
                    // Comments use one of two render fragments, chosen by GetInitListComments. For
                    // example, with only event registration enabled, the result is the outer
                    // start, the event fragment with the token, and the outer end.
                    this.includeGoogleRecaptchJs += StringTable.StringLookup.Get(21708)
                        + (IsCaptchaEventRegistrationEnabled ? StringTable.StringLookup.Get(21938) + captchaToken + StringTable.StringLookup.Get(22362) : "")
                        + (IsCaptchaContactFormEnabled ? StringTable.StringLookup.Get(22682) + captchaToken + StringTable.StringLookup.Get(22928) : "")
                        + (IsCaptchaPageComment
                            ? (this.GetInitListComments()
                                ? StringTable.StringLookup.Get(23280) + captchaToken + StringTable.StringLookup.Get(23862)
                                : StringTable.StringLookup.Get(23038) + captchaToken + StringTable.StringLookup.Get(22928))
                            : "")
                        + StringTable.StringLookup.Get(24172);
                }

                #endregion

                // jQuery is registered before the module's own script and stylesheet, which come
                // right after.
                this.GetNewsUIHelper().RegisterJqueryScript(StringTable.StringLookup.Get(24688), this._ControlPath + "js/jquery-2.2.3.min.js");
                this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/lanravexnews.css");
                this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/lanravexnews.js");
                this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + StringTable.StringLookup.Get(24906));

                #region Load JS (only for Article Details View)
                // A non-null current article means the details view. Everything in this block is
                // skipped in list view.
                if (this.GetCurrentArticle() != null)
                {
                    // The noscripts-verification script is added only when the portal has not
                    // disabled application cookies.
                    if (!this.GetPortalSettings().DisableApplicationCookies)
                    {
                        this.GetNewsUIHelper().RegisterScript(this.TemplateSourceDirectory + "/js/lanravexnewsverifynoscripts.js");
                    }

                    #region Load JS for Payment Method online
                    // Check if payment is enabled
                    if (this.GetCurrentArticle().EventArticle && this.GetCurrentArticle().EventInfo.PaymentEnabled)
                    {
                        // Check if event is a registration type for payment
                        if (this.GetCurrentArticle().EventInfo.EventType != null && this.GetCurrentArticle().EventInfo.EventType == (byte)EventArticleType.Registration)
                        {
                            // The online-payment script is loaded only for registration events
                            // with payment enabled. The extra external payment script is added
                            // only when PaymentByType is SquareOnline.
                            this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/lanravexnewspaymentonline.js");
                            if (this.GetCurrentArticle().EventInfo.PaymentByType == PaymentByType.SquareOnline)
                            {
                                this.GetNewsUIHelper().RegisterScript("https://d1g9tkl7cl6eby.cloudfront.net/square.js");
                            }
                        }
                    }
                    #endregion Load JS for Payment Method online

                    #region Form Picker (Datepicker)
                    // dynamicControls holds the date-picker controls created for custom fields.
                    // The date picker library is loaded with the current locale only when at least
                    // one exists. The same list drives the init script built further down.
                    if (dynamicControls.Count > 0)
                    {
                        this.GetNewsUIHelper().LoadDatePicker(this.ControlPath, this.GetCurrentLocale());
                    }
                    #endregion

                    #region Article Voting : Js

                    // The voting script is registered, and the inline init object embeds ModuleId,
                    // the control path, PortalId, TabId and the current ArticleID. The two closing
                    // braces end the nested object literal.
                    if (((SettingsController.NewsSettings)this.GetModuleSettings()).EnableArticleVoting)
                    {
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/newsarticlevotingmodule.js");
                        this.includeArticleVotingJS =
                               StringTable.StringLookup.Get(17874) + StringTable.StringLookup.Get(25340) + this.ModuleId
                               + StringTable.StringLookup.Get(25448) + StringTable.StringLookup.Get(18102) + this._ControlPath
                               + StringTable.StringLookup.Get(25494) + StringTable.StringLookup.Get(25548) + this.PortalId
                               + StringTable.StringLookup.Get(3248) + StringTable.StringLookup.Get(18442) + this.ModuleId
                               + StringTable.StringLookup.Get(3248) + StringTable.StringLookup.Get(25570) + this.TabId
                               + StringTable.StringLookup.Get(3248) + StringTable.StringLookup.Get(25586) + this.GetCurrentArticle().ArticleID
                               + "}" + "}";
                    }

                    #endregion
                }
                #endregion

                #region Include Form Builder Js

                // Editor assets go to super users, portal administrators, or anyone for whom the
                // module is editable.
                if (this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(this.PortalSettings.AdministratorRoleName) || this.IsEditable)
                {
                    // pass to client side the source directory
                    // check if its a sub-directory, else do nothing.
                    this.basePath = Request.ApplicationPath + ((Request.ApplicationPath.Length == 1) ? String.Empty : "/");
                    this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/fortaromautil-editor-1.0.1.css");
                    this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/fortaromautil-editor-1.0.1.js");
                }

                #endregion

                #region Include Form Validator Js

                // The validator is loaded for managers or in details view. Inside this block, the
                // article is non-null whenever GetCanManage() is false.
                if (this.GetCanManage() || this.GetCurrentArticle() != null)
                {
                    this.GetNewsUIHelper().RegisterScript(this.TemplateSourceDirectory + "/js/fortaromautil-validator-1.0.3.js");

                    // Short-circuit order matters here. GetCurrentArticle() is dereferenced only
                    // when the user cannot manage and moderation is not required, which inside
                    // this block guarantees an article exists.
                    if (this.GetCanManage() || this.isModerationRequired || this.GetCurrentArticle().DetailMediaType == StringTable.StringLookup.Get(25872))
                    {
                        if (Request.Browser.Browser == StringTable.StringLookup.Get(25886) || Request.Browser.Browser == StringTable.StringLookup.Get(25894))
                        {
                            // The extra script is added only for the two matched browser names at
                            // major version 10 or lower. For example, version 9 gets it and
                            // version 11 does not.
                            if (Request.Browser.MajorVersion <= 10)
                            {
                                this.GetNewsUIHelper().RegisterScript(this.TemplateSourceDirectory + StringTable.StringLookup.Get(25932));
                            }
                        }
                        this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/fortaromautil-validator-1.0.3.css");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/fortaromautil-validator-manage-1.0.3.js");
                    }

                    // The chained validator assets load for managers or when rating is enabled,
                    // whether or not the manage validator above was loaded.
                    if (this.GetCanManage() || this.isRatingEnabled)
                    {
                        this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/fortaromautil-validator-chained-1.0.2.css");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/fortaromautil-validator-chained-1.0.2.js");
                    }
                }
                #endregion

                string themeName = string.Empty;
                string themeStyle = string.Empty;
                // themepath starts from a fixed base. The template folder and a trailing "/" are
                // appended below, and SetTheme and the print URL both use the result.
                var themepath = StringTable.StringLookup.Get(26252);
                string themeTemplateGroup = string.Empty;

                if (this.GetCurrentArticle() != null)
                {
                    // Only whether the hidden field parses as an integer matters here. A parsed
                    // reply target moves focus and scroll to the comment box.
                    int replyToCommentId = -1;
                    if (int.TryParse(this.hfReplayToComment.Value, out replyToCommentId))
                    {
                        // Focus and scroll failures are swallowed so they cannot abort script and
                        // theme setup through the outer catch.
                        try
                        {
                            this.DefaultPage.SetFocus(this.tbAddComment.ClientID);
                            this.DefaultPage.ScrollToControl(tbAddComment);
                        }
                        catch { }
                    }

                    // An article overrides the module theme only when EnableThemeChange is on and
                    // its DetailsTheme is not "0". The template group always comes from the
                    // module's ArticleDetailsTemplateGroup in both branches.
                    if (((SettingsController.NewsSettings)this.GetModuleSettings()).EnableThemeChange && this.GetCurrentArticle().DetailsTheme != "0")
                    {
                        themeName = this.GetCurrentArticle().DetailsTheme;
                        themepath += this.GetCurrentArticle().DetailsTemplate + "/";
                        themeStyle = this.GetCurrentArticle().DisplayStyle.Trim();
                        themeTemplateGroup = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleDetailsTemplateGroup;
                    }
                    else
                    {
                        // The details view falls back to the module-wide details theme, templates
                        // folder and display style.
                        themeName = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleDetailsTheme;
                        themepath += ((SettingsController.NewsSettings)this.GetModuleSettings()).TemplatesFolderDetails + "/";
                        themeStyle = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleDetailsDisplayStyle;
                        themeTemplateGroup = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleDetailsTemplateGroup;
                    }
                }
                else
                {
                    // The list view always uses the module's list theme settings, because no
                    // per-article override applies without a current article.
                    themeName = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleListTheme;
                    themepath += ((SettingsController.NewsSettings)this.GetModuleSettings()).TemplatesFolder + "/";
                    themeStyle = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleListDisplayStyle;
                    themeTemplateGroup = ((SettingsController.NewsSettings)this.GetModuleSettings()).ArticleListTemplateGroup;
                }

                // Without a theme name, the method returns here. Theme loading, MainDivClass,
                // lightbox, print, AddThis, event-registration, one-page and comment
                // initialisation are all skipped, while the scripts registered above remain.
                if (string.IsNullOrEmpty(themeName))
                {
                    return;
                }

                // The theme path and style must be set before the developer-mode checks below,
                // which read ThemeServerBaseDirectory and ThemeName from the helper.
                this.GetNewsUIHelper().SetTheme(themepath);
                this.GetNewsUIHelper().SetStyleFromFilename(themeStyle);

                #region Is Theme Developer Mode on 
                try
                {
                    var usingDefaultTheme = File.Exists(this.GetNewsUIHelper().ThemeServerBaseDirectory + StringTable.StringLookup.Get(26352));

                    if (usingDefaultTheme || !File.Exists(this.GetNewsUIHelper().ThemeServerBaseDirectory + this.GetNewsUIHelper().ThemeName + StringTable.StringLookup.Get(26406)))
                    {
                        var foundDevTheme = false;
                        // Every loaded assembly whose full name contains "devtheme", in any case,
                        // is checked for EvriRen.Theme.CustomTheme. The first one that has the
                        // type wins, and the loop stops.
                        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        foreach (Assembly assembly in assemblies)
                        {
                            if (assembly.FullName.ToLower().Contains("devtheme"))
                            {
                                Type type = assembly.GetType("EvriRen.Theme.CustomTheme");

                                if (type != null)
                                {
                                    // The type must have a constructor that takes these six
                                    // arguments, and a parameterless public GetThemeForDeveloper
                                    // method. Otherwise CreateInstance or Invoke throws, and the
                                    // catch below logs it without stopping the rest of pre-render.
                                    Object obj = Activator.CreateInstance(type, this.GetNewsUIHelper().ThemeName, this.GetNewsUIHelper().ThemePortal, this.Request.PhysicalApplicationPath, this.Request.ApplicationPath, PortalSettings, UserInfo);
                                    MethodInfo methodInfo = type.GetMethod("GetThemeForDeveloper");
                                    methodInfo.Invoke(obj, null);

                                    foundDevTheme = true;
                                    break;
                                }
                            }
                        }

                        // The developer-mode banner appears only when the default-theme file
                        // exists, a developer theme was found, and the user is a super user or
                        // portal administrator.
                        if (usingDefaultTheme)
                        {
                            if (foundDevTheme)
                            {
                                // add only for admins
                                if (this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(this.PortalSettings.AdministratorRoleName))
                                {
                                    this.themeDeveloperModeActive.Visible = true;
                                    this.themeDeveloperModeActiveText.InnerHtml = "Theme/Portal: " + this.GetNewsUIHelper().ThemePortal + "/" + this.GetNewsUIHelper().ThemeName + " has been installed to run in development mode otherwise this Message will not be visible. Please see documentation on themes base file: easyThemeTuner.cs Methods: string GetModuleTheme( ) and string GetModuleThemeForDeveloper( )";
                                }
                            }
                        }
                    }
                }
                catch (Exception excs)
                {
                    // Errors in the developer-theme search are logged under their own label and
                    // processing continues. This differs from the outer catch, which ends the
                    // method.
                    DataAccess.LogException(excs, "Theme Try find Developer settings: " , this.UserId, this.PortalSettings);
                }
                #endregion

                // Loads the theme and style chosen by SetTheme and SetStyleFromFilename above. It
                // runs after any developer-theme hook has been invoked.
                this.GetNewsUIHelper().LoadThemeAndStyle();
                {
                    var themestyleClasses = this.GetNewsUIHelper().GenerateStyleClasses();

                    // themeName must contain a dot, because Remove(IndexOf('.')) keeps only the
                    // part before the first dot. For example, "Blue.v1" gives "Blue". With no dot,
                    // IndexOf returns -1, Remove throws, and the outer catch ends the method. With
                    // ModuleId 42 and ThemePMSource false, the class starts
                    // "LanraVexnewsMainDiv_42 " and ends "newsModuleTheme42".
                    this.MainDivClass = "LanraVexnewsMainDiv_" + this.ModuleId + " "
                                        + ((themestyleClasses == "") ? "" : "" + themestyleClasses)
                                        + StringTable.StringLookup.Get(26856)
                                        + StringTable.StringLookup.Get(26906)
                                        + this.GetNewsUIHelper().ThemeName
                                        + StringTable.StringLookup.Get(26930)
                                        + themeName.Remove(themeName.IndexOf('.'))
                                        + ((String.IsNullOrEmpty(themeTemplateGroup)) ? "" : " " + themeTemplateGroup)
                                        + ((this.GetModuleSettings().ThemePMSource == true) ? "newsModuleDetailViewTheme" : "newsModuleTheme" + this.ModuleId.ToString());

                    #region Lightbox and social box Js

                    // Lightbox and slider assets load when lightbox scripts are needed or paging
                    // is enabled. The social box scripts are added unless the portal disables the
                    // sharing buttons.
                    if (this.GetLoadLightBoxScripts() || this.isPagingEnabled)
                    {
                        this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/lightbox.css");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/jssor.slider.mini.js");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/jcarousel.responsive.js");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/lightbox.min.js");

                        if (!this.GetPortalSettings().DisableSocialMediaBoxSharingButtons)
                        {
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.bpopup.min.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.cookie.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.colorbox-min.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/lanravexnewslightboxsocialbox.js");
                        }
                    }

                    // Color box pages get jQuery UI styles and the group and category autocomplete
                    // scripts, plus the same social box scripts under the same portal setting.
                    if (this.GetLoadColorBoxScripts())
                    {
                        this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/jqui/jquery-ui.min.css");
                        this.GetNewsUIHelper().RegisterStyleSheet(this._ControlPath + "css/jqui/jquery-ui.skin.css");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/autocomplete_groups.jquery-ui.min.js");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/autocomplete_categories.jquery-ui.min.js");

                        if (!this.GetPortalSettings().DisableSocialMediaBoxSharingButtons)
                        {
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.bpopup.min.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.cookie.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/jquery.colorbox-min.js");
                            this.GetNewsUIHelper().ExplicitlyRegisterScript("~/js/lanravexnewslightboxsocialbox.js");
                        }
                    }

                    // Users who can reply or manage get a stylesheet from the theme's client
                    // directory, named after the theme, along with the slider and two further
                    // scripts.
                    if (this.GetCanReply() || this.GetCanManage())
                    {
                        this.GetNewsUIHelper().RegisterStyleSheet(this.GetNewsUIHelper().ThemeClientBaseDirectory + StringTable.StringLookup.Get(28150) + this.GetNewsUIHelper().ThemeName + StringTable.StringLookup.Get(26406));
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + StringTable.StringLookup.Get(28194));
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/jssor.slider.mini.js");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + StringTable.StringLookup.Get(28294));
                    }
                    #endregion

                    #region Jssor.js
                    // The slider and lightbox init script is built only in details view and under
                    // the same condition as the assets at 324. It targets pnlViewArticle by its
                    // ClientID.
                    if (this.GetCurrentArticle() != null)
                    {
                        if (this.GetLoadLightBoxScripts() || this.isPagingEnabled)
                        {
                            this.includeLightBoxJs =
                                StringTable.StringLookup.Get(17874) + StringTable.StringLookup.Get(28392) + pnlViewArticle.ClientID
                                + StringTable.StringLookup.Get(28462) + StringTable.StringLookup.Get(28472) + StringTable.StringLookup.Get(28622)
                                + StringTable.StringLookup.Get(28672) + StringTable.StringLookup.Get(28754) + StringTable.StringLookup.Get(28770)
                                + StringTable.StringLookup.Get(28812) + StringTable.StringLookup.Get(28854) + StringTable.StringLookup.Get(28878)
                                + StringTable.StringLookup.Get(28918) + StringTable.StringLookup.Get(28926) + StringTable.StringLookup.Get(28986)
                                + StringTable.StringLookup.Get(29038) + StringTable.StringLookup.Get(29096) + StringTable.StringLookup.Get(29188)
                                + "}" + StringTable.StringLookup.Get(29200) + StringTable.StringLookup.Get(29234)
                                + StringTable.StringLookup.Get(29266) + StringTable.StringLookup.Get(3394) + StringTable.StringLookup.Get(29300)
                                + StringTable.StringLookup.Get(29330) + "}";
                        }
                    }
                    #endregion

                    #region Print Js on Article Details

                    // Print support is enabled only when the details template text contains
                    // "print.jpg", so a template without that image gets no print script.
                    if (this.GetCurrentArticle() != null && this.GetArticleDetailTemplate().Contains("print.jpg"))
                    {
                        // The title is escaped for JavaScript before it is embedded twice in the
                        // script string.
                        var articletitle = StringHelpers.EscapeJavaScriptString(this.GetCurrentArticle().Title);

                        // The print script uses MainDivClass, which was computed above, so the
                        // printed copy uses the same classes. AddHTTP prefixes a scheme onto the
                        // host-relative theme file URL.
                        includePrintJS =
                            StringTable.StringLookup.Get(29410) + this.pnlViewArticle.ClientID
                            + StringTable.StringLookup.Get(29504) + this.pnlViewArticle.ClientID
                            + StringTable.StringLookup.Get(29698) + articletitle
                            + StringTable.StringLookup.Get(29766) + articletitle
                            + StringTable.StringLookup.Get(30544)
                            + DotNetNuke.Common.Globals.AddHTTP(Request.Url.Host + themepath.Replace(StringTable.StringLookup.Get(30664), "") + this.GetNewsUIHelper().ThemeName + StringTable.StringLookup.Get(26406))
                            + StringTable.StringLookup.Get(30670) + this.MainDivClass
                            + StringTable.StringLookup.Get(30810);
                    }

                    this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/jquery.cookie.js");
                    #endregion

                    #region AddThis Js

                    // The AddThis snippet is assigned here. The search block below appends to the
                    // same field, so its script follows this one when both apply.
                    if (this.GetIncludeAddThis())
                    {
                        this.includeAddThisJS = StringTable.StringLookup.Get(31836) + StringTable.StringLookup.Get(32058);
                    }

                    #endregion

                    #region Google Search Js

                    // The search snippet depends on the AddThis profile id and appends to
                    // includeAddThisJS, carrying the profile id and the language code.
                    if (!string.IsNullOrEmpty(this.GetAddThisProfileId()))
                    {
                        var curculture = Thread.CurrentThread.CurrentCulture.Name;
                        if (curculture.Contains("-"))
                        {
                            // Only the language part of the culture name is kept. For example,
                            // "en-US" becomes "en", while a name without a hyphen, such as "de",
                            // is used as is.
                            curculture = curculture.Substring(0, curculture.IndexOf("-"));
                        }

                        this.includeAddThisJS += StringTable.StringLookup.Get(32238) + curculture
                            + StringTable.StringLookup.Get(32488) + curculture
                            + StringTable.StringLookup.Get(32576) + this.GetAddThisProfileId()
                            + StringTable.StringLookup.Get(32798);
                    }
                    #endregion

                    #region Event Registration

                    // Event-registration setup runs only for event articles that have a type set.
                    // The details view is implied by the non-null article.
                    if (this.GetCurrentArticle() != null && this.GetCurrentArticle().EventArticle)
                    {
                        if (this.GetCurrentArticle().EventInfo.EventType != null)
                        {
                            // The logged-in field labels and help texts are localised only for
                            // authenticated users (UserId other than -1). Guests keep whatever the
                            // markup provides.
                            if (this.UserId != -1)
                            {
                                this.lblFirstNameLogedIn.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInTitle.Text", EventRegistrationResxFile);
                                this.lblFirstNameLogedInHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblLastNameLogedIn.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputLastNameLogedInTitle.Text", EventRegistrationResxFile);
                                this.lblLastNameLogedInHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblEmailLogedIn.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputEmailLogedInTitle.Text", EventRegistrationResxFile);
                                this.lblEmailLogedInHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblStreet.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputStreetTitle.Text", EventRegistrationResxFile);
                                this.lblStreetHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblCity.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputCityTitle.Text", EventRegistrationResxFile);
                                this.lblCityHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblRegion.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputRegionTitle.Text", EventRegistrationResxFile);
                                this.lblRegionHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblCountry.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputCountryTitle.Text", EventRegistrationResxFile);
                                this.lblCountryHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblPostalCode.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputPostalCodeTitle.Text", EventRegistrationResxFile);
                                this.lblPostalCodeHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                                this.lblTelephone.Text = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputTelephoneTitle.Text", EventRegistrationResxFile);
                                this.lblTelephoneHelp.InnerHtml = DotNetNuke.Services.Localization.Localization.GetString("EventRegistrationInputFirstNameLogedInHelp.Text", EventRegistrationResxFile);
                            }

                            // Custom-field wiring runs only when the event has a registration
                            // custom-field template.
                            if (this.GetCurrentArticle().EventInfo.RegistrationCFtemplateID != null)
                            {
                                if (uploadFieldIds.Count > 0)
                                {
                                    foreach (string templateComponentID in uploadFieldIds)
                                    {
                                        // Controls are found by the field's id plus a fixed
                                        // suffix. A field whose clear button or upload control is
                                        // not found is skipped without error.
                                        var btnClear = (HtmlInputButton)phCustomFields.FindControl(templateComponentID + "_btnClear");
                                        var uploadAttachment = (FileUpload)phCustomFields.FindControl(templateComponentID + "_uploadAttachment");

                                        if (btnClear != null && uploadAttachment != null)
                                        {
                                            btnClear.Attributes.Add("onclick", StringTable.StringLookup.Get(33212) + uploadAttachment.ClientID + StringTable.StringLookup.Get(28462));
                                        }
                                    }
                                }
                                if (uploadFields.Count > 0)
                                {
                                    // The client objects for deferred upload handling are created,
                                    // and the upload-state hidden field is read. The field's
                                    // ClientID is embedded so client code can keep the state
                                    // across postbacks.
                                    this.includeRegistrationCusotmFieldsJS += @"
                                              lanraVexnewsVar.eventregistrationDefferedObjects ={};
                                              lanraVexnewsVar.components={};
                                                var hfUploadFieldState = document.getElementById('" + this.hfUploadFieldState.ClientID
                                                + StringTable.StringLookup.Get(34262) + this.hfUploadFieldState.ClientID
                                                + StringTable.StringLookup.Get(35202);

                                    // For each upload field, CustomFieldValue is the prefix of its
                                    // server control ids, and CustomFieldID forms the client
                                    // element id "lanravexnews_uploadAttachment_" plus the id.
                                    foreach (CommentItem eventRegistrationCustomField in uploadFields)
                                    {
                                        var btnClear = (HtmlInputButton)phCustomFields.FindControl(eventRegistrationCustomField.CustomFieldValue + "_btnClear");
                                        var btnAdd = (HtmlInputButton)phCustomFields.FindControl(eventRegistrationCustomField.CustomFieldValue + "_btnAdd");
                                        var pnlAttachment = (Panel)phCustomFields.FindControl(eventRegistrationCustomField.CustomFieldValue + "_pnlAttachment");
                                        var pnlSelectedFile = (Panel)phCustomFields.FindControl(eventRegistrationCustomField.CustomFieldValue + "_pnlSelectedFile");

                                        // Wiring happens only when all four controls exist. The
                                        // clear and add handlers receive the two panel ClientIDs
                                        // in opposite order, so each button swaps which panel is
                                        // shown.
                                        if (btnClear != null && btnAdd != null && pnlAttachment != null && pnlSelectedFile != null)
                                        {
                                            btnClear.Attributes.Add("onclick", "var lanraVexnewsTryFileVar=document.getElementById('lanravexnews_uploadAttachment_" + eventRegistrationCustomField.CustomFieldID
                                                + StringTable.StringLookup.Get(35538) + pnlSelectedFile.ClientID
                                                + StringTable.StringLookup.Get(35538) + pnlAttachment.ClientID
                                                + StringTable.StringLookup.Get(35548));

                                            btnAdd.Attributes.Add("onclick", "var lanraVexnewsTryFileVar=document.getElementById('lanravexnews_uploadAttachment_" + eventRegistrationCustomField.CustomFieldID
                                                + StringTable.StringLookup.Get(35538) + pnlAttachment.ClientID
                                                + StringTable.StringLookup.Get(35538) + pnlSelectedFile.ClientID
                                                + StringTable.StringLookup.Get(35576));

                                            if (this.hfUploadFieldState.Value.Contains(StringTable.StringLookup.Get(3412) + eventRegistrationCustomField.CustomFieldID + StringTable.StringLookup.Get(2752)))
                                            {
                                                // The value starts at the match index plus 2 plus
                                                // the id's digit count. For id 15, it starts 4
                                                // characters past the match, and it is cut at the
                                                // next marker. "0" shows the selected-file panel and
                                                // hides the attachment panel, and any other value
                                                // does the reverse.
                                                var uploadFileState = this.hfUploadFieldState.Value.Substring(this.hfUploadFieldState.Value.IndexOf(StringTable.StringLookup.Get(3412) + eventRegistrationCustomField.CustomFieldID + StringTable.StringLookup.Get(2752)) + 2 + eventRegistrationCustomField.CustomFieldID.ToString().Length);
                                                // When no closing marker follows, both panels keep
                                                // their current display style.
                                                if (uploadFileState.Contains(StringTable.StringLookup.Get(3412)))
                                                {
                                                    uploadFileState = uploadFileState.Substring(0, uploadFileState.IndexOf(StringTable.StringLookup.Get(3412)));
                                                    if (uploadFileState == "0")
                                                    {
                                                        pnlAttachment.Style["display"] = "none";
                                                        pnlSelectedFile.Style["display"] = "";
                                                    }
                                                    else
                                                    {
                                                        pnlAttachment.Style["display"] = "";
                                                        pnlSelectedFile.Style["display"] = "none";
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A field with no saved state starts with the
                                                // attachment panel visible and with both the add
                                                // button and the selected-file panel hidden.
                                                pnlAttachment.Style["display"] = "";
                                                btnAdd.Style["display"] = "none";
                                                pnlSelectedFile.Style["display"] = "none";
                                            }
                                        }
                                    }
                                }

                                if (dynamicControls.Count > 0)
                                {
                                    // The per-control init calls are wrapped in a typeof check, so
                                    // the page script does not fail when the date picker library
                                    // is absent.
                                    includeRegistrationDatePickerJS += "if (typeof datepicker  === 'undefined') { } else {";
                                    foreach (Control customDatePicker in dynamicControls)
                                    {
                                        // Each control gets the current culture's short date
                                        // pattern in lower case. For example, en-US "M/d/yyyy"
                                        // becomes "m/d/yyyy".
                                        includeRegistrationDatePickerJS =
                                                        includeRegistrationDatePickerJS
                                                + StringTable.StringLookup.Get(35688) + customDatePicker.ClientID
                                                + StringTable.StringLookup.Get(35700) + new CultureInfo(Thread.CurrentThread.CurrentCulture.ToString()).DateTimeFormat.ShortDatePattern.ToLower()
                                                + StringTable.StringLookup.Get(35754);
                                    }
                                    includeRegistrationDatePickerJS += "}";
                                }

                                // The parent-selection and last-changed hidden fields are embedded
                                // several times. The client script reads and writes them to track
                                // dependent field selections.
                                this.includeRegistrationCusotmFieldsJS += @"} var hfParenSelectedValue = document.getElementById('" + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(35954) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(36294) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(37166) + this.hfLastSelectedIndexChanged.ClientID
                                    + StringTable.StringLookup.Get(37364) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(37490) + this.hfLastSelectedIndexChanged.ClientID
                                    + StringTable.StringLookup.Get(37668) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(37916) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(38806) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(39696) + this.hfLastSelectedIndexChanged.ClientID
                                    + StringTable.StringLookup.Get(39892) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(40024) + this.hfLastSelectedIndexChanged.ClientID
                                    + StringTable.StringLookup.Get(40200) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(40364) + this.hfParenSelectedValue.ClientID
                                    + StringTable.StringLookup.Get(41242) + this.hfLastSelectedIndexChanged.ClientID
                                    + StringTable.StringLookup.Get(41346);
                            }
                        }
                    }
                    #endregion

                    #region One Page Js
                    // The one-page init object passes the tab, portal and module ids, the
                    // application path, and whether the user is a guest. For example, UserID -1
                    // gives guest:'true'.
                    if (this.GetInitOnePage())
                    {
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/autocomplete_groups.jquery-ui.min.js");
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/newslanravexnewsonepage.js");

                        this.includeedNewsOnePageInit =
                            @"var lanraVexnewsVar= lanraVexnewsVar || {};lanraVexnewsVar.lanravexnewsonepage={tId:'" + this.TabId +
                            "',pId:'" + this.PortalId + "',mId:'" + this.ModuleId + "',cPath:'" + DotNetNuke.Common.Globals.ApplicationPath +
                            "',guest:'" + (this.UserInfo.UserID == -1).ToString().ToLowerInvariant() + "'};";
                    }
                    #endregion

                    // The comments init object is built only when comments are listed. Sorting
                    // order 1 gives 'true' for its sort flag.
                    if (this.GetInitListComments())
                    {
                        this.GetNewsUIHelper().RegisterScript(this._ControlPath + "js/newsedsCommentsRecord.js");
                        // The captcha flag here requires EnableCAPTCHA and
                        // OpenArticleLinkInListMode off, and unlike IsCaptchaPageComment it does
                        // not check the reCAPTCHA keys. Both approve flags come from the same
                        // ApproveComments permission.
                        this.includeedsCommentsInit =
                                    StringTable.StringLookup.Get(41958) + this.ModuleId +
                                    StringTable.StringLookup.Get(42016) + this.TabId +
                                    "',pId:'" + this.PortalId +
                                    StringTable.StringLookup.Get(42090) + (this.GetCurrentArticle() != null).ToString().ToLowerInvariant() +
                                    StringTable.StringLookup.Get(42134) + (((SettingsController.NewsSettings)this.GetModuleSettings()).CommentsSortingOrder == 1).ToString().ToLowerInvariant() +
                                    "',mId:'" + this.ModuleId + "',cPath:'" + DotNetNuke.Common.Globals.ApplicationPath +
                                    "',guest:'" + (this.UserInfo.UserID == -1).ToString().ToLowerInvariant() + "',captcha:'" + (((SettingsController.NewsSettings)this.GetModuleSettings()).EnableCAPTCHA && !((SettingsController.NewsSettings)this.GetModuleSettings()).OpenArticleLinkInListMode).ToString().ToLowerInvariant() +
                                    "',showApproveAdmin:'" + this.GetPermissions().ApproveComments.ToString().ToLowerInvariant() + "',showApprove:'" + this.GetPermissions().ApproveComments.ToString().ToLowerInvariant() + @"'};";
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged under "ViewLanraVexNews_Load" and swallowed. The page
                // still renders with whatever was registered before the failing step.
                DataAccess.LogException(exc, "ViewLanraVexNews_Load", this.UserId, this.PortalSettings);
            }
        }
        #endregion
    }
}

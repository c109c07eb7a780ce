/*
 * Declares the fields of one part of the partial ViewLanraVexNews class, which derives from
 * NewsBase, and holds no methods. Protected control fields cover these areas: an article list with
 * paging, an article view with gallery, rating and comments, an event registration form with
 * payment options and custom fields, and a contact form. Private and protected value fields hold
 * per-request state such as mode flags, cached settings, selected IDs and script snippets. Every
 * field starts at its type default (null, false or zero) except where an initializer is shown.
 */
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexNews.Workflows;
using EvriRen.Modules.LanraVexNews.ListHelpers;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Events;

using DotNetNuke.Framework;




namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : NewsBase
    {
        /// <summary>
        /// The C# declaration leaves each protected control field null. If a control with the same
        /// ID exists in the markup, Web Forms assigns that control to the field, so renaming either
        /// side breaks the link and leaves the field null.
        /// </summary>
        protected Literal countfacebookJS;
        protected HtmlGenericControl themeDeveloperModeActiveText;
        protected HtmlGenericControl themeDeveloperModeActive;
        protected HyperLink lbAddArticles;
        protected HyperLink lbArticleEditor;
        protected HyperLink lbEventsManager;
        protected HyperLink lbApproveComments;
        protected HyperLink lbCategoryEdit;
        protected HyperLink lbApproveRoles;
        protected HyperLink lbDashboard;
        protected HyperLink lbModuleSettings;
        protected HtmlGenericControl divThemeSelection;
        protected HyperLink lbAboutMe;
        protected Panel pnlUserDashBoard;
        protected Literal litSearchInfo;
        protected Literal litListContent;
        protected Literal litPaging;
        protected Panel pnlListArticles;
        protected Literal liDynamicScrollingMarkup;
        protected HtmlGenericControl BreadCrumbs;
        /// <summary>
        /// upHeader and upArticle are UpdatePanel controls, which let their region refresh through
        /// an asynchronous postback instead of a full page reload.
        /// </summary>
        protected GridView gvHeaderArtPagging;
        protected UpdatePanel upHeader;
        protected PlaceHolder plTopGallery;
        protected GridView gvArticlePagging;
        protected UpdatePanel upArticle;
        protected PlaceHolder plBottomGallery;
        protected Repeater repArticleImages;
        protected Panel pnlArticelImagesGallery;
        /// <summary>
        /// A HiddenField value goes to the browser and comes back with each postback, so it
        /// survives between requests while a plain field on this class does not.
        /// </summary>
        protected HiddenField hfRate;
        protected Literal numberOfCommentsHTML;
        protected DataList dlComments;
        protected LinkButton lbLoadMoreComments;
        /// <summary>
        /// The value arrives as text from the browser, so any page number kept here has to be
        /// parsed before use, and that parse can fail.
        /// </summary>
        protected HiddenField hfCommentsPage;
        protected Panel pnlLoadMoreComment;
        protected Label lblReplayToComment;
        protected Panel pnlReplayToComment;
        protected Label lblAddCommentName;
        protected TextBox tbAddCommentName;
        protected Label lblAddCommentNameError;
        protected Label lblAddCommentEmail;
        protected TextBox tbAddCommentEmail;
        protected Label lblAddCommentEmailError;
        protected Label lblAddCommentEmailValid;
        protected Panel pnlCommentsNameEmail;
        protected Label lblAddComment;
        protected TextBox tbAddComment;
        protected Label lblAddCommentError;
        protected CheckBox cbShowCommentsGDPRComplianceAgreementRules;
        protected Label lblShowCommentsGDPRComplianceAgreementRules;
        protected Label lblShowCommentsGDPRComplianceAgreementError;
        protected HtmlTableRow trShowCommentsGDPRComplianceAgreement;
        protected Label lblCaptchaError;
        protected HiddenField hfCommentsFormCaptchaResponse;
        protected Panel pnlCommentsCaptcha;
        protected LinkButton lbAddComment;
        protected Panel pnlAddComments;
        protected Panel pnlComments;
        protected Panel pnlCommentInfo;
        protected HiddenField hfReplayToComment;
        protected UpdatePanel upPanelComments;
        protected Literal socComments;
        protected Panel pnlViewArticle;
        protected Label lblInfoMassage;
        protected HtmlGenericControl themeSelectionWrapper;
        protected Literal ltJavaScript;
        protected Literal liUserProfileLink;
        protected HtmlGenericControl lblFirstNameLogedInHelp;
        protected Label lblFirstNameLogedIn;
        protected TextBox lblFirstNameLogedInValue;
        protected HtmlGenericControl lblLastNameLogedInHelp;
        protected Label lblLastNameLogedIn;
        protected TextBox lblLastNameLogedInValue;
        protected HtmlGenericControl lblEmailLogedInHelp;
        protected Label lblEmailLogedIn;
        protected TextBox lblEmailLogedInValue;
        protected Panel pnlEventRegistrationLogedInUser;
        protected Label lblFirstName;
        protected TextBox tbxFirstName;
        /// <summary>
        /// RegularExpressionValidator treats empty input as valid, so rfvEmail alone makes the
        /// email field required, and revEmail only checks the format of a non-empty value.
        /// </summary>
        protected RequiredFieldValidator rfvFirstName;
        protected Label lblLastName;
        protected TextBox tbxLastName;
        protected RequiredFieldValidator rfvLastName;
        protected Label lblEmail;
        protected TextBox tbxEmail;
        protected RequiredFieldValidator rfvEmail;
        protected RegularExpressionValidator revEmail;
        protected Panel pnlEventRegistrationUnVerified;
        protected HtmlGenericControl lblStreetHelp;
        protected Label lblStreet;
        protected TextBox tbxStreet;
        protected HtmlGenericControl lblCityHelp;
        protected Label lblCity;
        protected TextBox tbxCity;
        protected HtmlGenericControl lblRegionHelp;
        protected Label lblRegion;
        protected TextBox tbxRegion;
        protected HtmlGenericControl lblCountryHelp;
        protected Label lblCountry;
        protected TextBox tbxCountry;
        protected HtmlGenericControl lblPostalCodeHelp;
        protected Label lblPostalCode;
        protected TextBox tbxPostalCode;
        protected HtmlGenericControl lblTelephoneHelp;
        protected Label lblTelephone;
        protected TextBox tbxTelephone;
        protected Panel pnlExtendedUserData;
        protected Label lblNumberOfTickets;
        protected TextBox tbxNumberOfTickets;
        /// <summary>
        /// CompareValidator and RangeValidator both pass an empty box, so rfvNumberOfTickets is the
        /// only one of these three validators that rejects a blank ticket count.
        /// </summary>
        protected RequiredFieldValidator rfvNumberOfTickets;
        protected CompareValidator cvNumberOfTickets;
        protected RangeValidator rvNumberOfTickets;
        protected HtmlGenericControl sectionNumberOfTickets;
        /// <summary>
        /// These hidden fields carry the custom-field and list-selection state across postbacks,
        /// because the private fields below are rebuilt on every request.
        /// </summary>
        protected HiddenField hfParenSelectedValue;
        protected HiddenField hfLastSelectedIndexChanged;
        protected HiddenField hfCFLastTriggerdByList;
        protected HiddenField hfPreviousCFTemplateID;
        protected HiddenField hfUploadFieldState;
        protected PlaceHolder phCustomFields;
        /// <summary>
        /// Custom fields placed into phCustomFields can be rebuilt during partial postbacks of
        /// upEventRegistration, and that depends on the hidden-field state above.
        /// </summary>
        protected UpdatePanel upEventRegistration;
        protected Label lblMessage;
        protected TextBox tbxMessage;
        protected HtmlGenericControl sectionMessage;
        protected Literal ltPriceData;
        protected HiddenField hfSelectedPayment;
        protected Label lblEventRegistrationCaptcha;
        /// <summary>
        /// A CustomValidator reports valid unless a ServerValidate handler sets IsValid to false,
        /// so each captcha and agreement check needs such a handler to take effect on the server.
        /// </summary>
        protected CustomValidator cvEventRegistrationCaptcha;
        protected HiddenField hfEventRegistrationCaptchaResponse;
        protected HtmlGenericControl divEventRegistrationCaptcha;
        protected CheckBox cbEventRegistrationTermsAndConditionsAgreement;
        protected Label lblEventRegistrationTermsAndConditionsAgreement;
        protected CustomValidator cvEventRegistrationTermsAndConditionsAgreement;
        protected HtmlGenericControl divEventRegistrationTermsAndConditionsAgreement;
        protected CheckBox cbEventRegistrationEmailUseAgreement;
        protected Label lblEventRegistrationEmailUseAgreement;
        protected CustomValidator cvEventRegistrationEmailUseAgreement;
        protected HtmlGenericControl divEventRegistrationEmailUseAgreement;
        protected Literal liPayPalIcons;
        protected ImageButton imgBtnPayPal;
        protected Button btnRegisterEvent;
        protected HtmlGenericControl pnlRegistrationForm;
        protected Label lblRegistrationInfo;
        /// <summary>
        /// UpdateProgress shows its content while an asynchronous postback of its associated
        /// UpdatePanel is running.
        /// </summary>
        protected UpdateProgress uppEventRegistration;
        protected HtmlGenericControl pnlEventRegistrationForm;
        protected HiddenField hfContactFormID;
        protected Label lblContactFormTitle;
        protected Label lblMessageSent;
        protected Panel pnlContactFormMessageSent;
        protected Label lblContactFormYourName;
        protected TextBox tbContactFormYourName;
        protected RequiredFieldValidator rfvPleaseName;
        /// <summary>
        /// Besides rfvPleaseName, cvYourName compares the box against another value or control, and
        /// like other comparison validators it skips an empty box.
        /// </summary>
        protected CompareValidator cvYourName;
        protected Label lblContactFormYourEmail;
        protected TextBox tbContactFormYourEmail;
        protected RequiredFieldValidator rfvPleaseEmail;
        protected RegularExpressionValidator revValidEmail;
        protected CompareValidator cvYourEmail;
        protected Label lblContactFormSubject;
        protected TextBox tbContactFormSubject;
        protected RequiredFieldValidator rfvPleaseSubject;
        protected CompareValidator cvEmailSubject;
        protected Label lblContactFormCompany;
        protected TextBox tbContactFormCompany;
        protected RequiredFieldValidator rfvContactFormCompany;
        protected HtmlGenericControl divContactFormCompany;
        protected Label lblContactFormStreet;
        protected TextBox tbContactFormStreet;
        protected RequiredFieldValidator rfvContactFormStreet;
        protected HtmlGenericControl divContactFormStreet;
        protected Label lblContactFormCity;
        protected TextBox tbContactFormCity;
        protected RequiredFieldValidator rfvContactFormCity;
        protected HtmlGenericControl divContactFormCity;
        protected Label lblContactFormRegion;
        protected TextBox tbContactFormRegion;
        protected RequiredFieldValidator rfvContactFormRegion;
        protected HtmlGenericControl divContactFormRegion;
        protected Label lblContactFormCountry;
        protected TextBox tbContactFormCountry;
        protected RequiredFieldValidator rfvContactFormCountry;
        protected HtmlGenericControl divContactFormCountry;
        protected Label lblContactFormPostalCode;
        protected TextBox tbContactFormPostalCode;
        protected RequiredFieldValidator rfvContactFormPostalCode;
        protected HtmlGenericControl divContactFormPostalCode;
        protected Label lblContactFormTelephone;
        protected TextBox tbContactFormTelephone;
        protected RequiredFieldValidator rfvContactFormTelephone;
        protected HtmlGenericControl divContactFormTelephone;
        protected Label lblContactFormMobile;
        protected TextBox tbContactFormMobile;
        protected RequiredFieldValidator rfvContactFormMobile;
        protected HtmlGenericControl divContactFormMobile;
        protected Label lblContactFormWebsite;
        protected TextBox tbContactFormWebsite;
        protected RequiredFieldValidator rfvContactFormWebsite;
        protected HtmlGenericControl divContactFormWebsite;
        protected Label lblContactFormMessage;
        protected TextBox tbContactFormMessage;
        protected RequiredFieldValidator rfvPleaseMessage;
        protected CheckBox cbContactFormTermsAndConditionsAgreement;
        protected Label lblContactFormTermsAndConditionsAgreement;
        protected CustomValidator cvContactFormTermsAndConditionsAgreement;
        protected HtmlGenericControl divContactFormTermsAndConditionsAgreement;
        protected CheckBox cbContactFormEmailUseAgreement;
        protected Label lblContactFormEmailUseAgreement;
        protected CustomValidator cvContactFormEmailUseAgreement;
        protected HtmlGenericControl divContactFormEmailUseAgreement;
        protected Label lblContactFormCaptcha;
        protected CustomValidator cvContactFormCaptcha;
        protected HiddenField hfContactFormCaptchaResponse;
        protected HtmlGenericControl divContactFormCaptcha;
        protected Button btnSendContactEmail;
        protected Panel pnlContactInputForm;
        protected UpdatePanel upContactForm;
        protected UpdateProgress uppContactForm;
        protected Panel pnlContactForm;
        /// <summary>
        /// Last of the control fields. The value fields that follow are not linked to markup.
        /// </summary>
        protected Literal countdisqusJS;

        /// <summary>
        /// Web Forms creates a new instance of the control for each request, so these private
        /// fields last only for one request. A value needed on the next postback has to go into
        /// ViewState, a hidden field or another store.
        /// </summary>
        private bool isCommentsEnabled;
        private bool isModerationRequired;
        private bool isRatingEnabled;
        private bool isPagingEnabled;
        /// <summary>
        /// Stays null until assigned, so any read of its members before assignment throws
        /// NullReferenceException.
        /// </summary>
        private ChameleonController.ChameleonSettings chameleonSettings;
        /// <summary>
        /// Stays null until assigned, like chameleonSettings.
        /// </summary>
        private NewsGalleryContentController.ArticleGalleryCount galleryCountsCache;
        /// <summary>
        /// CDefault comes from the imported DotNetNuke.Framework namespace. The field stays null
        /// until assigned.
        /// </summary>
        private CDefault DefaultPage;
        /// <summary>
        /// No initializer is given, so the dictionary is null until assigned, and a lookup or Add
        /// before that throws.
        /// </summary>
        private Dictionary<string, string> characterReplacements;

        /// <summary>
        /// These protected bools default to false. Their protected access lets derived classes read
        /// them, including a page class generated from markup.
        /// </summary>
        protected bool ShowCommentsRatingascx;


        protected bool DisableApplicationCookies;




        protected bool DisplayReplayTo;

        /// <summary>
        /// An int cannot be "unset", so 0 is the starting value and cannot be told apart from an
        /// assigned 0.
        /// </summary>
        protected int publicOpenArticleID = 0;

        /// <summary>
        /// Being nullable, null means "not set" separately from every ID, including 0. Check
        /// HasValue before reading Value, which throws when null.
        /// </summary>
        private int? openedArticleID = null;


        /// <summary>
        /// Each include string is null until assigned. If written into markup with an inline
        /// expression, a null writes nothing, so leaving one unassigned simply omits that snippet.
        /// </summary>
        protected string includeGetNewsArticlesJS;

        protected string includeLightBoxJs;

        protected string includeCommentArticlesJS;

        protected string includePrintJS;

        protected string includeRegistrationCusotmFieldsJS;

        protected string includeOpenEventRegistrationModalBox;

        protected string includeAddThisJS;

        protected string includePaymentCalculationJS;

        protected string includeRegistrationDatePickerJS;

        protected string includeContactFormInitJs;

        protected string includeedNewsOnePageInit;

        protected string includeedsCommentsInit;

        protected string includeGoogleRecaptchJs;

        protected string includeContactAuthorAgreementValidationJs;

        protected string includeArticleVotingJS;

        /// <summary>
        /// Defaults to 0 until a template group is chosen.
        /// </summary>
        private int customFieldsTemplateGroupId;



        /// <summary>
        /// Both postback flags default to false on every request, so each must be set again during
        /// the request that needs it.
        /// </summary>
        private bool isCustomFieldsPostBack;

        private bool isCheckBoxListPostBack;




        /// <summary>
        /// Null until assigned, so code that shows the no-articles text must assign it first or it
        /// renders empty.
        /// </summary>
        private string noArticlesFoundLocal;

        /// <summary>
        /// isArticleMode and isArticleLoaded default to false. The second can record that the
        /// article has been loaded, so it is not loaded again within the same request.
        /// </summary>
        private bool isArticleMode;

        private bool isArticleLoaded;


        /// <summary>
        /// Holds the from-to range computed for the article list. It stays null until assigned.
        /// </summary>
        private ListHelpers.CalculateListArticlesFromTo listRange;


        /// <summary>
        /// A public field that is null until assigned. Because it is public, code outside this
        /// class can read, replace or change the list.
        /// </summary>
        public List<string> newsQueryStrings;

        private bool isSearchMode;




        /// <summary>
        /// Null until assigned, so event sign-up code must assign it before reading its members.
        /// </summary>
        private EventSignUpViewData eventSignUpData;

        /// <summary>
        /// Both flags default to false, which stands for no payment needed and terms not accepted
        /// until they are set.
        /// </summary>
        private bool isPaymentRequired;


        private bool isTermsAccepted;

        /// <summary>
        /// Null until a category link is assigned, for example when no category is selected.
        /// </summary>
        private Categories.CategoryLink selectedCategoryLink;







        /// <summary>
        /// These flags default to false and can mark that the contact form or the author info was
        /// already prepared in this request, so the work runs once.
        /// </summary>
        private bool contactFormLoaded;

        private bool authorInfoLoaded;












































        /// <summary>
        /// Null until assigned. Any resource lookup that uses it needs it set first.
        /// </summary>
        private string viewResxFile;




        /// <summary>
        /// Defaults to 0 until a category is selected, so 0 cannot be told apart from an assigned
        /// 0.
        /// </summary>
        private int selectedCategoryId;
    }
}

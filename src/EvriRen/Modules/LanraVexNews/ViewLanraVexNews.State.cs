/*
 * Holds the per-instance state of the ViewLanraVexNews control: localized label defaults, resource
 * file paths, flags and settings captured while a request is handled, and working collections for
 * comments, custom fields, uploads, banners, sharing data and categories. Other parts of the
 * partial class reach most of this state through paired Get/Set methods, one pair per field, plus
 * one private property and six protected properties that hide inherited members of the same name.
 * No accessor validates, copies or computes anything, so a value is whatever the last setter
 * stored, or the field initializer's default before that. Because every field is an instance
 * field, each control instance starts again from these defaults.
 */
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Xml.XPath;
using System.Net.Mail;
using System.Data.SqlTypes;

using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EvriRen.Modules.LanraVexNews.Library.Core;

using DotNetNuke;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Users;
using DotNetNuke.Common.Utilities;
using EvriRen.Modules.LanraVexNews.Categories;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Common.View;
using System.Security.Policy;

using Newtonsoft.Json;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : NewsBase
    {
        #region " Class Level Declaration "
        /// <summary>
        /// Starts true; isVisible is the only other bool field here that does, while every other
        /// flag defaults to false until a setter or other code changes it.
        /// </summary>
        private bool isReady = true;

        /// <summary>
        /// Initialized to string.Empty rather than null, so string methods can be called on it
        /// before any assignment without a NullReferenceException.
        /// </summary>
        private string currentFilter = string.Empty;
        private List<int> bannerIds = new List<int>();

        /// <summary>
        /// These label fields take their initial text from constants and are protected rather than
        /// private, so derived classes can read them as well as this class.
        /// </summary>
        protected string LeaveAComment = string1922;
        protected string AddComment = string3552;
        protected string LoadMoreComments = string3702;
        protected string LoadMoreCommentsOverlay = string4008;
        protected string MainDivClass = string.Empty;
        /// <summary>
        /// Nullable so that null can be told apart from any real user id, including 0; it stays
        /// null until some code assigns it.
        /// </summary>
        private int? _userIdCommentEdited = null;
        protected string EDNViewArticleID = string.Empty;
        /// <summary>
        /// Starts as an empty DataSet with no tables rather than null, so code can inspect its
        /// Tables collection without a null check.
        /// </summary>
        private DataSet customFieldsData = new DataSet();
        /// <summary>
        /// These lists, like the other collections in this region, are created per instance, so
        /// entries added during one control's lifetime are never seen by another instance.
        /// </summary>
        private List<CFLastTriggerdByList> customFieldTriggers = new List<CFLastTriggerdByList>();
        private List<string> uploadFieldIds = new List<string>();
        private List<CommentItem> uploadFields = new List<CommentItem>();
        private List<Control> dynamicControls = new List<Control>();
        /// <summary>
        /// Adding a key already present with Dictionary.Add throws ArgumentException, whereas
        /// assigning through the indexer overwrites the existing entry.
        /// </summary>
        private Dictionary<int, SharingInfo> sharingInfoByArticle = new Dictionary<int, SharingInfo>();
        private List<CatalogCategory> categories = new List<CatalogCategory>();
        /// <summary>
        /// -1 can never be a valid zero-based index, so these two fields stay distinguishable from
        /// a real position 0 until code sets them.
        /// </summary>
        private int ContentStartIndex = -1;
        private int ContentEndIndex = -1;
        /// <summary>
        /// Exactly six keys, fixed by the initializer; the field is not readonly, so single
        /// elements or the whole array reference can still be replaced.
        /// </summary>
        private string[] profilePropertyKeys = { string5526, string5596, string5668, string5744, string5830, string5886 };
        /// <summary>
        /// Like the labels above, these protected fields start from constants and can be read by
        /// derived classes; no code shown here changes them.
        /// </summary>
        protected string lbReplayToCommentloc = string4180;
        protected string lbDeleteCommentLoc = string4214;
        protected string lbEditCommentLoc = string4270;
        protected string lbUpdateCommentLoc = string4322;
        protected string lbCancelUpdateCommentLoc = string4398;
        protected string CommentDeleteConfirm = string4456;

        private NewsControlType controlType;
        private string moduleTitle = string.Empty;
        private bool listFromCache;
        private bool storeListInCache;
        private bool acceptsWebP;
        /// <summary>
        /// Unlike the string fields initialized to string.Empty, listCacheKey, commentItemTemplate,
        /// addThisProfileId, titleSubscribeHow and basePathValue start null, so calling a method on
        /// them before their setter runs throws NullReferenceException, while string concatenation
        /// treats null as empty.
        /// </summary>
        private string listCacheKey;
        private string listFilter = string.Empty;
        private SettingsController.NewsModuleSettings moduleSettings;
        private SettingsController.NewsPortalSettings portalSettings;
        private PermissionsController.Permissions permissions;
        private Article currentArticle;
        /// <summary>
        /// A plain int that defaults to 0; the display variant below is nullable, so there a null
        /// stays separate from an offset of 0.
        /// </summary>
        private int daylightSavingHours;
        private int? displayDaylightSavingHours;
        private string socialQueryString = string.Empty;
        /// <summary>
        /// Both image suffixes start from the same constant and change only through their own
        /// setters, so setting one never affects the other.
        /// </summary>
        private string thumbImageSuffix = string686;
        private string mainImageSuffix = string686;
        private bool useFriendlyUrls;
        private bool isVisible = true;
        private string currentLocale = string.Empty;
        /// <summary>
        /// Starts false and changes only through SetListHasItems.
        /// </summary>
        private bool listHasItems;
        /// <summary>
        /// Starts as a new empty list; SetTemplateTokens replaces this reference rather than
        /// copying items into it.
        /// </summary>
        private List<string> templateTokens = new List<string>();
        private string articleDetailTemplate = string.Empty;
        private string commentItemTemplate;
        /// <summary>
        /// Defaults to 0 until SetPageSize is called; nothing here rejects 0 or negative values.
        /// </summary>
        private int pageSize;
        private bool isAjaxRequest;
        /// <summary>
        /// Null until SetResourceManager is called; GetResourceManager returns whatever was last
        /// stored.
        /// </summary>
        private ResourceManager localizationResources;
        /// <summary>
        /// Read and written through GetIsInitialLoad and SetIsInitialLoad, which are the accessors
        /// that back this field.
        /// </summary>
        private bool isFormSubmitted;
        private bool loadLightBoxScripts;
        private bool loadColorBoxScripts;
        private bool canReply;
        private bool includeGallery;
        /// <summary>
        /// Read and written through GetIsSubscribed and SetIsSubscribed.
        /// </summary>
        private bool isReadOnly;
        private bool isChameleonNested;
        private bool includeAddThis;
        private string addThisProfileId;
        private bool initContactForm;
        private bool initAuthorFullInfo;
        private bool initOnePage;
        private bool isMobileDevice;
        private bool initListComments;
        private string titleShareBy = string.Empty;
        private string titleSubscribeHow;
        /// <summary>
        /// Default resource file paths; each is exposed through a protected property further down
        /// that hides any inherited member of the same name.
        /// </summary>
        private string mainResxFile = string448;
        private string controlResxFile = string510;
        private string sharedResxFile = string564;
        private string eventRegistrationResxFile = string608;
        private string commentsResxFile = string656;
        /// <summary>
        /// Has no initializer, so the basePath property returns null until its setter runs.
        /// </summary>
        private string basePathValue;

        #region Accessors
        /// <summary>
        /// Every accessor in this region is a plain field read or write with no validation, side
        /// effects or caching, so the order of Set calls matters only in that the last write wins.
        /// </summary>
        private NewsControlType GetControlType()
        {
            return controlType;
        }

        private void SetControlType(NewsControlType value)
        {
            controlType = value;
        }

        private string GetModuleTitle()
        {
            return moduleTitle;
        }

        private void SetModuleTitle(string value)
        {
            moduleTitle = value;
        }

        private bool GetListFromCache()
        {
            return listFromCache;
        }

        private void SetListFromCache(bool value)
        {
            listFromCache = value;
        }

        private bool GetStoreListInCache()
        {
            return storeListInCache;
        }

        private void SetStoreListInCache(bool value)
        {
            storeListInCache = value;
        }

        private bool GetAcceptsWebP()
        {
            return acceptsWebP;
        }

        private void SetAcceptsWebP(bool value)
        {
            acceptsWebP = value;
        }

        private string GetListCacheKey()
        {
            return listCacheKey;
        }

        private void SetListCacheKey(string value)
        {
            listCacheKey = value;
        }

        private string GetListFilter()
        {
            return listFilter;
        }

        private void SetListFilter(string value)
        {
            listFilter = value;
        }

        private SettingsController.NewsModuleSettings GetModuleSettings()
        {
            return moduleSettings;
        }

        private void SetModuleSettings(SettingsController.NewsModuleSettings value)
        {
            moduleSettings = value;
        }

        private SettingsController.NewsPortalSettings GetPortalSettings()
        {
            return portalSettings;
        }

        private void SetPortalSettings(SettingsController.NewsPortalSettings value)
        {
            portalSettings = value;
        }

        private PermissionsController.Permissions GetPermissions()
        {
            return permissions;
        }

        private void SetPermissions(PermissionsController.Permissions value)
        {
            permissions = value;
        }

        private Article GetCurrentArticle()
        {
            return currentArticle;
        }

        private void SetCurrentArticle(Article value)
        {
            currentArticle = value;
        }

        private int GetDaylightSavingHours()
        {
            return daylightSavingHours;
        }

        private void SetDaylightSavingHours(int value)
        {
            daylightSavingHours = value;
        }

        /// <summary>
        /// Returns null when no display offset has been set; in C# arithmetic with a null int?
        /// yields null, so callers adding this to hours get null rather than a number.
        /// </summary>
        private int? GetDisplayDaylightSavingHours()
        {
            return displayDaylightSavingHours;
        }

        private void SetDisplayDaylightSavingHours(int? value)
        {
            displayDaylightSavingHours = value;
        }

        private string GetSocialQueryString()
        {
            return socialQueryString;
        }

        private void SetSocialQueryString(string value)
        {
            socialQueryString = value;
        }

        private string GetThumbImageSuffix()
        {
            return thumbImageSuffix;
        }

        private void SetThumbImageSuffix(string value)
        {
            thumbImageSuffix = value;
        }

        private string GetMainImageSuffix()
        {
            return mainImageSuffix;
        }

        private void SetMainImageSuffix(string value)
        {
            mainImageSuffix = value;
        }

        private bool GetUseFriendlyUrls()
        {
            return useFriendlyUrls;
        }

        private void SetUseFriendlyUrls(bool value)
        {
            useFriendlyUrls = value;
        }

        private bool GetIsVisible()
        {
            return isVisible;
        }

        private void SetIsVisible(bool value)
        {
            isVisible = value;
        }

        private string GetCurrentLocale()
        {
            return currentLocale;
        }

        private void SetCurrentLocale(string value)
        {
            currentLocale = value;
        }

        private bool GetListHasItems()
        {
            return listHasItems;
        }

        private void SetListHasItems(bool value)
        {
            listHasItems = value;
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding to or clearing the result changes the
        /// stored tokens directly.
        /// </summary>
        private List<string> GetTemplateTokens()
        {
            return templateTokens;
        }

        /// <summary>
        /// Stores the caller's list by reference, so later changes the caller makes to that list
        /// appear here; passing null makes GetTemplateTokens return null.
        /// </summary>
        private void SetTemplateTokens(List<string> value)
        {
            templateTokens = value;
        }

        private string GetArticleDetailTemplate()
        {
            return articleDetailTemplate;
        }

        private void SetArticleDetailTemplate(string value)
        {
            articleDetailTemplate = value;
        }

        private string GetCommentItemTemplate()
        {
            return commentItemTemplate;
        }

        private void SetCommentItemTemplate(string value)
        {
            commentItemTemplate = value;
        }

        private int GetPageSize()
        {
            return pageSize;
        }

        private void SetPageSize(int value)
        {
            pageSize = value;
        }

        private bool GetIsAjaxRequest()
        {
            return isAjaxRequest;
        }

        private void SetIsAjaxRequest(bool value)
        {
            isAjaxRequest = value;
        }

        private ResourceManager GetResourceManager()
        {
            return localizationResources;
        }

        private void SetResourceManager(ResourceManager value)
        {
            localizationResources = value;
        }

        /// <summary>
        /// Returns isFormSubmitted, which is false until SetIsInitialLoad stores true.
        /// </summary>
        private bool GetIsInitialLoad()
        {
            return isFormSubmitted;
        }

        private void SetIsInitialLoad(bool value)
        {
            isFormSubmitted = value;
        }

        private bool GetLoadLightBoxScripts()
        {
            return loadLightBoxScripts;
        }

        private void SetLoadLightBoxScripts(bool value)
        {
            loadLightBoxScripts = value;
        }

        private bool GetLoadColorBoxScripts()
        {
            return loadColorBoxScripts;
        }

        private void SetLoadColorBoxScripts(bool value)
        {
            loadColorBoxScripts = value;
        }

        private bool GetCanReply()
        {
            return canReply;
        }

        private void SetCanReply(bool value)
        {
            canReply = value;
        }

        private bool GetIncludeGallery()
        {
            return includeGallery;
        }

        private void SetIncludeGallery(bool value)
        {
            includeGallery = value;
        }

        /// <summary>
        /// Returns isReadOnly, which is false until SetIsSubscribed stores true.
        /// </summary>
        private bool GetIsSubscribed()
        {
            return isReadOnly;
        }

        private void SetIsSubscribed(bool value)
        {
            isReadOnly = value;
        }

        /// <summary>
        /// The one private state value exposed as a property rather than a Get/Set pair; both
        /// accessors go straight to the backing field.
        /// </summary>
        private bool IsChameleonNested
        {
            get
            {
                return isChameleonNested;
            }

            set
            {
                isChameleonNested = value;
            }
        }

        private bool GetIncludeAddThis()
        {
            return includeAddThis;
        }

        private void SetIncludeAddThis(bool value)
        {
            includeAddThis = value;
        }

        private string GetAddThisProfileId()
        {
            return addThisProfileId;
        }

        private void SetAddThisProfileId(string value)
        {
            addThisProfileId = value;
        }

        private bool GetInitContactForm()
        {
            return initContactForm;
        }

        private void SetInitContactForm(bool value)
        {
            initContactForm = value;
        }

        private bool GetInitAuthorFullInfo()
        {
            return initAuthorFullInfo;
        }

        private void SetInitAuthorFullInfo(bool value)
        {
            initAuthorFullInfo = value;
        }

        private bool GetInitOnePage()
        {
            return initOnePage;
        }

        private void SetInitOnePage(bool value)
        {
            initOnePage = value;
        }

        private bool GetIsMobileDevice()
        {
            return isMobileDevice;
        }

        private void SetIsMobileDevice(bool value)
        {
            isMobileDevice = value;
        }

        private bool GetInitListComments()
        {
            return initListComments;
        }

        private void SetInitListComments(bool value)
        {
            initListComments = value;
        }

        private string GetTitleShareBy()
        {
            return titleShareBy;
        }

        private void SetTitleShareBy(string value)
        {
            titleShareBy = value;
        }

        private string GetTitleSubscribeHow()
        {
            return titleSubscribeHow;
        }

        private void SetTitleSubscribeHow(string value)
        {
            titleSubscribeHow = value;
        }
        #endregion


        /// <summary>
        /// The new modifier hides any inherited member with this name, so code that reaches this
        /// object through a NewsBase-typed reference binds to the base member, not to this
        /// property.
        /// </summary>
        protected new string MainControlResxFile
        {
            get { return mainResxFile; }
            set { mainResxFile = value; }
        }

        /// <summary>
        /// Same hiding rule as above; the setter accepts any string, including null, without a
        /// check.
        /// </summary>
        protected new string ControlResxFile
        {
            get { return controlResxFile; }
            set { controlResxFile = value; }
        }

        protected new string SharedResxFile
        {
            get { return sharedResxFile; }
            set { sharedResxFile = value; }
        }

        protected new string EventRegistrationResxFile
        {
            get { return eventRegistrationResxFile; }
            set { eventRegistrationResxFile = value; }
        }

        /// <summary>
        /// Replacing this path affects only this instance, since the backing field is per instance.
        /// </summary>
        protected new string CommentsResxFile
        {
            get { return commentsResxFile; }
            set { commentsResxFile = value; }
        }

        /// <summary>
        /// Also hidden with new; unlike the resource file paths above, which start from constants,
        /// this starts null because basePathValue has no initializer.
        /// </summary>
        protected new string basePath
        {
            get { return basePathValue; }
            set { basePathValue = value; }
        }
        #endregion
    }
}

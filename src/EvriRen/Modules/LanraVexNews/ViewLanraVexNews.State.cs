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
        private bool isReady = true;

        private string currentFilter = string.Empty;
        private List<int> bannerIds = new List<int>();

        protected string LeaveAComment = string1922;
        protected string AddComment = string3552;
        protected string LoadMoreComments = string3702;
        protected string LoadMoreCommentsOverlay = string4008;
        protected string MainDivClass = string.Empty;
        private int? _userIdCommentEdited = null;
        protected string EDNViewArticleID = string.Empty;
        private DataSet customFieldsData = new DataSet();
        private List<CFLastTriggerdByList> customFieldTriggers = new List<CFLastTriggerdByList>();
        private List<string> contactFormErrors = new List<string>();
        private List<CommentItem> commentItems = new List<CommentItem>();
        private List<Control> dynamicControls = new List<Control>();
        private Dictionary<int, SharingInfo> sharingInfoByArticle = new Dictionary<int, SharingInfo>();
        private List<CatalogCategory> categories = new List<CatalogCategory>();
        private int ContentStartIndex = -1;
        private int ContentEndIndex = -1;
        private string[] categoryKeys = { string5526, string5596, string5668, string5744, string5830, string5886 };
        protected string lbReplayToCommentloc = string4180;
        protected string lbDeleteCommentLoc = string4214;
        protected string lbEditCommentLoc = string4270;
        protected string lbUpdateCommentLoc = string4322;
        protected string lbCancelUpdateCommentLoc = string4398;
        protected string CommentDeleteConfirm = string4456;

        private NewsControlType controlType;
        private string moduleTitle = string.Empty;
        private bool allowComments;
        private bool allowReplies;
        private bool isModerated;
        private string commentsTitle;
        private string articleTitle2 = string.Empty;
        private SettingsController.NewsModuleSettings moduleSettings;
        private SettingsController.NewsPortalSettings portalSettings;
        private PermissionsController.Permissions permissions;
        private Article currentArticle;
        private int currentPage;
        private int? parentCommentId;
        private string articleSlug = string.Empty;
        private string articleTitle = string686;
        private string tagFilter = string686;
        private bool isAuthorized;
        private bool isAdminUser = true;
        private string emailAddress = string.Empty;
        private bool hasMoreComments;
        private List<string> imageUrls = new List<string>();
        private string articleUrl = string.Empty;
        private string redirectUrl;
        private int pageSize;
        private bool isAjaxRequest;
        private ResourceManager localizationResources;
        private bool isFormSubmitted;
        private bool canEdit;
        private bool canDelete;
        private bool canReply;
        private bool canModerate;
        private bool isReadOnly;
        private bool isNested;
        private bool isCookieAccepted;
        private string currentLanguage;
        private bool isEditMode;
        private bool allowAnonymous;
        private bool isGdprAccepted;
        private bool isVotingEnabled;
        private bool isCaptchaRequired;
        private string authorName = string.Empty;
        private string authorEmail;
        private string mainResxFile = string448;
        private string controlResxFile = string510;
        private string sharedResxFile = string564;
        private string eventRegistrationResxFile = string608;
        private string commentsResxFile = string656;
        private string basePathValue;

        #region Protected Properties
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

        private bool GetAllowComments()
        {
            return allowComments;
        }

        private void SetAllowComments(bool value)
        {
            allowComments = value;
        }

        private bool GetAllowReplies()
        {
            return allowReplies;
        }

        private void SetAllowReplies(bool value)
        {
            allowReplies = value;
        }

        private bool GetIsModerated()
        {
            return isModerated;
        }

        private void SetIsModerated(bool value)
        {
            isModerated = value;
        }

        private string GetCommentsTitle()
        {
            return commentsTitle;
        }

        private void SetCommentsTitle(string value)
        {
            commentsTitle = value;
        }

        private string GetArticleTitle()
        {
            return articleTitle2;
        }

        private void SetArticleTitle(string value)
        {
            articleTitle2 = value;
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

        private PermissionsController.Permissions GetPermissions2()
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

        private int GetPageIndex()
        {
            return currentPage;
        }

        private void SetPageIndex2(int value)
        {
            currentPage = value;
        }

        private int? GetParentCommentId()
        {
            return parentCommentId;
        }

        private void SetParentCommentId(int? value)
        {
            parentCommentId = value;
        }

        private string GetSortField()
        {
            return articleSlug;
        }

        private void SetSortField(string value)
        {
            articleSlug = value;
        }

        private string GetCulture()
        {
            return articleTitle;
        }

        private void SetCulture(string value)
        {
            articleTitle = value;
        }

        private string GetThemeName()
        {
            return tagFilter;
        }

        private void SetThemeName(string value)
        {
            tagFilter = value;
        }

        private bool GetIsAuthorized()
        {
            return isAuthorized;
        }

        private void SetIsAuthorized(bool value)
        {
            isAuthorized = value;
        }

        private bool GetIsVisible()
        {
            return isAdminUser;
        }

        private void SetIsVisible(bool value)
        {
            isAdminUser = value;
        }

        private string GetReturnUrl()
        {
            return emailAddress;
        }

        private void SetReturnUrl(string value)
        {
            emailAddress = value;
        }

        private bool GetHasMoreComments()
        {
            return hasMoreComments;
        }

        private void SetHasMoreComments(bool value)
        {
            hasMoreComments = value;
        }

        private List<string> GetPendingActions()
        {
            return imageUrls;
        }

        private void SetPendingActions(List<string> value)
        {
            imageUrls = value;
        }

        private string GetDateFormat()
        {
            return articleUrl;
        }

        private void SetDateFormat(string value)
        {
            articleUrl = value;
        }

        private string GetSortOrder()
        {
            return redirectUrl;
        }

        private void SetSortOrder(string value)
        {
            redirectUrl = value;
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

        private bool GetIsInitialLoad()
        {
            return isFormSubmitted;
        }

        private void SetIsInitialLoad(bool value)
        {
            isFormSubmitted = value;
        }

        private bool GetCanEdit()
        {
            return canEdit;
        }

        private void SetCanEdit(bool value)
        {
            canEdit = value;
        }

        private bool GetCanDelete()
        {
            return canDelete;
        }

        private void SetCanDelete(bool value)
        {
            canDelete = value;
        }

        private bool GetCanReply()
        {
            return canReply;
        }

        private void SetCanReply(bool value)
        {
            canReply = value;
        }

        private bool GetCanModerate()
        {
            return canModerate;
        }

        private void SetCanModerate(bool value)
        {
            canModerate = value;
        }

        private bool GetIsSubscribed()
        {
            return isReadOnly;
        }

        private void SetIsSubscribed(bool value)
        {
            isReadOnly = value;
        }

        private bool IsChameleonNeasted
        {
            get
            {
                return isNested;
            }

            set
            {
                isNested = value;
            }
        }

        private bool GetShowRatings()
        {
            return isCookieAccepted;
        }

        private void SetShowRatings(bool value)
        {
            isCookieAccepted = value;
        }

        private string GetErrorMessage()
        {
            return currentLanguage;
        }

        private void SetErrorMessage(string value)
        {
            currentLanguage = value;
        }

        private bool GetIsEditMode()
        {
            return isEditMode;
        }

        private void SetIsEditMode(bool value)
        {
            isEditMode = value;
        }

        private bool GetAllowAnonymous()
        {
            return allowAnonymous;
        }

        private void SetAllowAnonymous(bool value)
        {
            allowAnonymous = value;
        }

        private bool GetIsRegistered()
        {
            return isGdprAccepted;
        }

        private void SetIsRegistered(bool value)
        {
            isGdprAccepted = value;
        }

        private bool GetShowSharing()
        {
            return isVotingEnabled;
        }

        private void SetShowSharing(bool value)
        {
            isVotingEnabled = value;
        }

        private bool GetIsNewComment()
        {
            return isCaptchaRequired;
        }

        private void SetIsNewComment(bool value)
        {
            isCaptchaRequired = value;
        }

        private string GetEmailAddress()
        {
            return authorName;
        }

        private void SetEmailAddress(string value)
        {
            authorName = value;
        }

        private string GetAuthorName()
        {
            return authorEmail;
        }

        private void SetAuthorName(string value)
        {
            authorEmail = value;
        }
        #endregion


        protected new string MainControlResxFile
        {
            get { return mainResxFile; }
            set { mainResxFile = value; }
        }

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

        protected new string CommentsResxFile
        {
            get { return commentsResxFile; }
            set { commentsResxFile = value; }
        }

        protected new string basePath
        {
            get { return basePathValue; }
            set { basePathValue = value; }
        }
        #endregion
    }
}

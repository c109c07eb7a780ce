-- LanraVexNews module schema (SQLite). Run by the host on first start, after DotNetNuke.sql.
-- Dates are UTC text 'yyyy-MM-dd HH:mm:ss'; flags are 0/1.

-- Articles. An article is listed when Active = 1, Approved = 1, PublishDate has passed and ExpireDate (if any)
-- has not. Summary and Article (the text) are HTML-encoded. DetailType 'Text' opens the article's own details,
-- 'External' the link in DetailTypeData. UserID is the author (a DNN user), AuthorAliasName a name shown instead.
-- EventArticle = 1: the article is an event; its dates are rows of LanraVexNews_Events.
CREATE TABLE [LanraVexNews_Articles] (
    [ArticleID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [UserID] INTEGER NULL,
    [AuthorAliasName] NVARCHAR(255) NULL,
    [Title] NVARCHAR(500) NOT NULL,
    [SubTitle] NVARCHAR(4000) NULL,
    [Summary] NTEXT NULL,
    [Article] NTEXT NULL,
    [ArticleImage] NVARCHAR(500) NULL,
    [TitleLink] NVARCHAR(500) NULL,
    [DetailType] NVARCHAR(50) NOT NULL DEFAULT 'Text',
    [DetailTypeData] NVARCHAR(2000) NULL,
    [DetailMediaType] NVARCHAR(50) NULL,
    [DetailsTemplate] NVARCHAR(255) NULL,
    [DetailsTheme] NVARCHAR(255) NOT NULL DEFAULT '0',
    [DisplayStyle] NVARCHAR(255) NOT NULL DEFAULT '',
    [CommentsTheme] NVARCHAR(255) NULL,
    [Active] BIT NOT NULL DEFAULT 1,
    [Approved] BIT NOT NULL DEFAULT 1,
    [AllowComments] BIT NOT NULL DEFAULT 1,
    [HasPermissions] BIT NOT NULL DEFAULT 0,
    [EventArticle] BIT NOT NULL DEFAULT 0,
    [ArticleGalleryID] INTEGER NULL,
    [CFGroupeID] INTEGER NULL,
    [DNNGroupID] INTEGER NULL,
    [DateAdded] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [LastModified] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [PublishDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [ExpireDate] DATETIME NULL
);

-- Categories of a portal, as a tree (ParentCategoryID NULL for a top category). CategoryText is HTML-encoded,
-- CategoryImage a file of the portal's home directory.
CREATE TABLE [LanraVexNews_Categories] (
    [CategoryID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [ParentCategoryID] INTEGER NULL,
    [CategoryName] NVARCHAR(200) NOT NULL,
    [CategoryText] NTEXT NULL,
    [CategoryImage] NVARCHAR(500) NULL,
    [Position] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [LanraVexNews_ArticleCategories] (
    [ArticleID] INTEGER NOT NULL,
    [CategoryID] INTEGER NOT NULL,
    PRIMARY KEY ([ArticleID], [CategoryID])
);

-- Tags of a portal's articles (list filter TagIDQS=).
CREATE TABLE [LanraVexNews_Tags] (
    [TagID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [Name] NVARCHAR(200) NOT NULL
);

CREATE TABLE [LanraVexNews_ArticleTags] (
    [ArticleID] INTEGER NOT NULL,
    [TagID] INTEGER NOT NULL,
    PRIMARY KEY ([ArticleID], [TagID])
);

-- Groups of authors (DNN users); the list filter AuthorGrpIDQS= shows the articles of a group's members.
CREATE TABLE [LanraVexNews_AuthorGroups] (
    [AuthorGroupID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [GroupName] NVARCHAR(200) NOT NULL
);

CREATE TABLE [LanraVexNews_AuthorGroupMembers] (
    [AuthorGroupID] INTEGER NOT NULL,
    [UserID] INTEGER NOT NULL,
    PRIMARY KEY ([AuthorGroupID], [UserID])
);

-- Dates of event articles, one row per date (RecurringID). EventType: NULL no sign-up, 1 registration form.
-- PaymentByType: 0 fixed price, 1 per attendee, 2 by registration date, 3 Square online.
-- Summary / Article: the date's own text instead of the article's (HTML-encoded).
CREATE TABLE [LanraVexNews_Events] (
    [RecurringID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ArticleID] INTEGER NOT NULL,
    [StartDate] DATETIME NOT NULL,
    [EndDate] DATETIME NOT NULL,
    [WhloeDay] BIT NOT NULL DEFAULT 0,
    [ShowEndDate] BIT NOT NULL DEFAULT 1,
    [EventType] TINYINT NULL,
    [RegistrationCFtemplateID] INTEGER NULL,
    [RegistrationApproval] BIT NOT NULL DEFAULT 0,
    [PaymentEnabled] BIT NOT NULL DEFAULT 0,
    [PaymentByType] INTEGER NOT NULL DEFAULT 0,
    [FixedPrice] DECIMAL(18, 2) NOT NULL DEFAULT 0,
    [CostsPerAttendeeXML] NTEXT NULL,
    [AttendeesDiscount] NTEXT NULL,
    [DateRestrictionPaymentXML] NTEXT NULL,
    [Summary] NTEXT NULL,
    [Article] NTEXT NULL
);

-- Settings of a module instance: SettingName is the name of a NewsSettings property (e.g. NumberOfPosts,
-- OrderPosts, ShowRSSLink); a setting without a row has its default.
CREATE TABLE [LanraVexNews_ModuleSettings] (
    [ModuleID] INTEGER NOT NULL,
    [SettingName] NVARCHAR(100) NOT NULL,
    [SettingValue] NTEXT NULL,
    PRIMARY KEY ([ModuleID], [SettingName])
);

-- Settings shared by the module's instances in a portal: SettingName is the name of a NewsPortalSettings property.
CREATE TABLE [LanraVexNews_PortalSettings] (
    [PortalID] INTEGER NOT NULL,
    [SettingName] NVARCHAR(100) NOT NULL,
    [SettingValue] NTEXT NULL,
    PRIMARY KEY ([PortalID], [SettingName])
);

-- Permission grants: PermissionName (AddArticleToAll, AddEditCategories, AllowToComment, ApproveArticles,
-- ApproveComments, DocumentDownload, EventRegistration, ShowAllCategories; with a CategoryID: AddArticle) to a
-- role (a DNN role name, or All Users / Registered Users / Unauthenticated Users) in a module (ModuleID -1: the
-- portal's shared permissions).
CREATE TABLE [LanraVexNews_Permissions] (
    [PermissionID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [ModuleID] INTEGER NOT NULL,
    [CategoryID] INTEGER NULL,
    [RoleName] NVARCHAR(50) NOT NULL,
    [PermissionName] NVARCHAR(50) NOT NULL
);

-- Characters replaced in a portal's friendly URLs.
CREATE TABLE [LanraVexNews_SEOReplaceCharacters] (
    [PortalID] INTEGER NOT NULL,
    [OldCharacter] NVARCHAR(10) NOT NULL,
    [NewCharacter] NVARCHAR(10) NULL
);

-- The module's error and message log (DataAccess.LogException / LogMessage).
CREATE TABLE [LanraVexNews_Log] (
    [LogID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [LogDate] DATETIME NOT NULL,
    [LogType] NVARCHAR(20) NOT NULL,
    [Source] NVARCHAR(255) NULL,
    [Message] NTEXT NULL,
    [UserID] INTEGER NULL,
    [ModuleID] INTEGER NULL,
    [PortalID] INTEGER NULL
);

-- Custom fields: each belongs to a template (TemplateGroupID: the advanced search form's FieldsTemplateID, an
-- event's RegistrationCFtemplateID). ControlTypeID is a CFControlType. SearchLogicalOperator: 1 = an advanced search
-- wants all the chosen elements of a list field (AND), else any of them (OR).
CREATE TABLE [LanraVexNews_CustomFields] (
    [CustomFieldID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [TemplateGroupID] INTEGER NOT NULL,
    [ControlTypeID] INTEGER NOT NULL,
    [Label] NVARCHAR(255) NOT NULL,
    [IsRequired] BIT NOT NULL DEFAULT 0,
    [Position] INTEGER NOT NULL DEFAULT 0,
    [SearchLogicalOperator] INTEGER NOT NULL DEFAULT 0
);

-- An article's custom-field values, in the column of the field's type; a list field has one row per chosen element
-- (FieldElementID).
CREATE TABLE [LanraVexNews_CustomFieldValues] (
    [ArticleID] INTEGER NOT NULL,
    [CustomFieldID] INTEGER NOT NULL,
    [FieldElementID] INTEGER NULL,
    [Value] NTEXT NULL,
    [NumericValue] INTEGER NULL,
    [DecimalValue] DECIMAL(18, 4) NULL,
    [BitValue] BIT NULL
);

-- The custom-field template of an advanced search module's form for a category (its setting UseCategoriesFieldTemplates).
CREATE TABLE [LanraVexNews_SearchCategoryTemplates] (
    [ModuleID] INTEGER NOT NULL,
    [CategoryID] INTEGER NOT NULL,
    [TemplateGroupID] INTEGER NOT NULL,
    PRIMARY KEY ([ModuleID], [CategoryID])
);

-- What the advanced search reads (its name has GetOwnerAndQualifier's empty prefix): one row per value, FieldTemplateID
-- the field, StatementSubTemplateID the chosen element.
CREATE VIEW [_LanraVexNews_vw_Custom_Fields_Select_Data] AS
SELECT v.[ArticleID], a.[PortalID], v.[CustomFieldID] AS [FieldTemplateID], v.[FieldElementID] AS [StatementSubTemplateID],
    v.[Value], v.[NumericValue], v.[DecimalValue], v.[BitValue]
FROM [LanraVexNews_CustomFieldValues] v INNER JOIN [LanraVexNews_Articles] a ON a.[ArticleID] = v.[ArticleID];

-- Authors' profiles (the [author:*] tokens; ProfileImage is a path in the portal's home directory) and the resized
-- copies of their profile images made for a module.
CREATE TABLE [LanraVexNews_AuthorProfile] (
    [UserID] INTEGER NOT NULL,
    [PortalID] INTEGER NOT NULL,
    [Profile] NTEXT NULL,
    [ProfileImage] NVARCHAR(256) NULL,
    [FacebookURL] NVARCHAR(256) NULL,
    [TwitterURL] NVARCHAR(256) NULL,
    [LinkedInURL] NVARCHAR(256) NULL,
    [SocialURL] NVARCHAR(256) NULL,
    [Website] NVARCHAR(256) NULL,
    [WebsiteUseDefaultPage] BIT NOT NULL DEFAULT 0,
    PRIMARY KEY ([UserID], [PortalID])
);

CREATE TABLE [LanraVexNews_AuthorProfileImages] (
    [ModuleID] INTEGER NOT NULL,
    [UserID] INTEGER NOT NULL,
    [ProfileImageType] NVARCHAR(20) NOT NULL,
    [Width] INTEGER NOT NULL,
    [Height] INTEGER NOT NULL,
    [Resizing] NVARCHAR(10) NOT NULL,
    PRIMARY KEY ([ModuleID], [UserID], [ProfileImageType])
);

-- Comments on articles (written in DNN). UserID -1: an anonymous commenter (AnonymName, Email). ParentId: the
-- comment replied to (NULL for a top-level comment), ReplayLevel its depth. A deleted comment with replies keeps
-- its row with IsDeleted = 1.
CREATE TABLE [LanraVexNews_Comments] (
    [CommentID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ArticleID] INTEGER NOT NULL,
    [PortalID] INTEGER NOT NULL,
    [UserID] INTEGER NOT NULL DEFAULT -1,
    [AnonymName] NVARCHAR(100) NULL,
    [Email] NVARCHAR(256) NULL,
    [Comment] NTEXT NOT NULL,
    [DateAdded] DATETIME NOT NULL,
    [GoodVotes] INTEGER NOT NULL DEFAULT 0,
    [BadVotes] INTEGER NOT NULL DEFAULT 0,
    [Approved] BIT NOT NULL DEFAULT 1,
    [IsDeleted] BIT NOT NULL DEFAULT 0,
    [ParentId] INTEGER NULL,
    [ReplayLevel] INTEGER NOT NULL DEFAULT 0,
    [RemoteAddress] NVARCHAR(50) NULL
);

-- Article documents (files of the portal's LanraVexNews/Documents folder) and the roles an article with its own
-- permissions (HasPermissions = 1) grants a permission (DocumentDownload) to.
CREATE TABLE [LanraVexNews_Documents] (
    [DocumentID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ArticleID] INTEGER NOT NULL,
    [Title] NVARCHAR(255) NOT NULL,
    [Description] NTEXT NULL,
    [FileName] NVARCHAR(255) NOT NULL,
    [FileSize] INTEGER NOT NULL DEFAULT 0,
    [UserID] INTEGER NULL,
    [Target] NVARCHAR(20) NOT NULL DEFAULT '_blank',
    [DateUploaded] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [NumberOfDownloads] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [LanraVexNews_ArticlePermissions] (
    [ArticleID] INTEGER NOT NULL,
    [RoleName] NVARCHAR(50) NOT NULL,
    [PermissionName] NVARCHAR(50) NOT NULL
);

-- Links of an article, in Position order: LinkType 'URL' (URL with its protocol), 'Page' (a tab, TabID) or
-- 'Document' (another article, LinkedArticleID). Title may be empty (the URL, page URL or article title is shown).
CREATE TABLE [LanraVexNews_ArticleLinks] (
    [LinkID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ArticleID] INTEGER NOT NULL,
    [LinkType] NVARCHAR(20) NOT NULL DEFAULT 'URL',
    [Title] NVARCHAR(255) NULL,
    [Description] NVARCHAR(2000) NULL,
    [URL] NVARCHAR(2000) NULL,
    [TabID] INTEGER NULL,
    [LinkedArticleID] INTEGER NULL,
    [Target] NVARCHAR(20) NOT NULL DEFAULT '_blank',
    [Position] INTEGER NOT NULL DEFAULT 0
);

-- Related articles of an article, in Position order (shown while visible, when the module's EnableRelatedArticles is on).
CREATE TABLE [LanraVexNews_RelatedArticles] (
    [ArticleID] INTEGER NOT NULL,
    [RelatedArticleID] INTEGER NOT NULL,
    [Position] INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY ([ArticleID], [RelatedArticleID])
);

-- Items of article galleries (an article's ArticleGalleryID). The article's text shows an item with
-- <!--LanraVexNewsGalleryLink itemid=N--><img src="<!--LanraVexNewsImage pid=N-->" /><!--/LanraVexNewsGalleryLink -->
-- (pid=N:width=W:px;image-height=H for a size); FileName is relative to the portal's home directory.
CREATE TABLE [LanraVexNews_GalleryItems] (
    [ObjectID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [GalleryID] INTEGER NOT NULL,
    [FileName] NVARCHAR(500) NOT NULL,
    [MediaType] NVARCHAR(20) NOT NULL DEFAULT 'image'
);

-- Article votes (Rate 1..5) of users (UserID) and visitors (UserID NULL; one a session), when EnableArticleVoting is on.
CREATE TABLE [LanraVexNews_ArticleVotes] (
    [ArticleID] INTEGER NOT NULL,
    [UserID] INTEGER NULL,
    [Rate] INTEGER NOT NULL
);

-- Event sign-ups: one row per sign-up for an event date; Status is a signed-in user's RSVP answer (1 attending,
-- 0 not attending, 2 maybe); a registration through the form has the Email and the rest of the form. Paid: 0 until a
-- payment is confirmed.
CREATE TABLE [LanraVexNews_EventRegistrations] (
    [EventRegistrationID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ArticleID] INTEGER NOT NULL,
    [RecurringID] INTEGER NOT NULL,
    [UserID] INTEGER NOT NULL DEFAULT -1,
    [Status] INTEGER NOT NULL DEFAULT 1,
    [FirstName] NVARCHAR(100) NULL,
    [LastName] NVARCHAR(100) NULL,
    [Email] NVARCHAR(256) NULL,
    [NumberOfTickets] INTEGER NOT NULL DEFAULT 1,
    [Message] NTEXT NULL,
    [Amount] DECIMAL(18, 2) NOT NULL DEFAULT 0,
    [Paid] BIT NOT NULL DEFAULT 0,
    [DateAdded] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- The choices of a list field; a choice with ParentElementID is offered when that choice of the parent list is chosen.
CREATE TABLE [LanraVexNews_CustomFieldElements] (
    [FieldElementID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [CustomFieldID] INTEGER NOT NULL,
    [Text] NVARCHAR(255) NOT NULL,
    [ParentElementID] INTEGER NULL,
    [Position] INTEGER NOT NULL DEFAULT 0
);

-- The custom-field values of an event registration: Value (text, number, flag as 0/1, file name), a chosen
-- FieldElementID (one row each) or DateValue (UTC).
CREATE TABLE [LanraVexNews_EventRegistrationValues] (
    [EventRegistrationID] INTEGER NOT NULL,
    [CustomFieldID] INTEGER NOT NULL,
    [FieldElementID] INTEGER NULL,
    [Value] NTEXT NULL,
    [DateValue] DATETIME NULL
);

namespace EvriRen.Constants
{
    /// <summary>
    /// Names and template tokens of the module: the article template placeholders, the link/login/register tokens,
    /// the admin views and the document-list template.
    /// </summary>
    public static class Constants
    {
        public const string ModuleName = "LanraVexNews";

        // a part of the article template: [Name] ... [/Name]
        public const string COL_START_PLACEHOLDER = "[";
        public const string PLACEHOLDER_START = "[/";
        public const string COL_END_PLACEHOLDER = "]";

        // article template tokens
        public const string TOKEN_TITLE_LINK = "[TITLELINK]";
        public const string TOKEN_LOGIN_URL = "[LOGINURL]";
        public const string TOKEN_REGISTER_URL = "[REGISTERURL]";

        // admin views opened with "view=..."
        public const string EDIT_COMMENTS_VIEW = "editcomments";
        public const string EDIT_CATEGORIES_VIEW = "editcategories";
        public const string USER_UPDATE_VIEW = "aboutme";

        #region document list template

        // the three parts of the template
        public const string HeaderStartPart = "[HEADER]";
        public const string HeaderEndPart = "[/HEADER]";
        public const string RepeatStartPart = "[REPEAT]";
        public const string RepeatEndPart = "[/REPEAT]";
        public const string FooterStartPart = "[FOOTER]";
        public const string FooterEndPart = "[/FOOTER]";

        // a field of the repeated part: [DOCUMENT:NAME]
        public const string FieldStartPart = "[DOCUMENT";
        /// <summary>
        /// A field token is FieldStartPart + TemplateItemToken + name + FieldEndPart. For example,
        /// "[DOCUMENT" + ":" + "TITLE" + "]" gives "[DOCUMENT:TITLE]", the value of
        /// NewsDocumentTitleToken.
        /// </summary>
        public const string TemplateItemToken = ":";
        public const string FieldEndPart = "]";

        // a conditional field: [IF:DOCUMENT:NAME] ... [/IF:DOCUMENT:NAME]; it is listed as "IF:" + NAME
        public const string LinkedFieldStartPart = "[IF:DOCUMENT";
        public const string TemplateLinkedItemToken = ":";
        /// <summary>
        /// Prefixed to a name, it gives the listed name of a conditional block: "IF:" +
        /// "DESCRIPTION" is NewsDocumentDescription.
        /// </summary>
        public const string LinkedFieldPrefix = "IF:";

        // blocks shown when the user may / may not download the document
        public const string DocumentDownloadModel = "[IF:DOCUMENT:CANDOWNLOAD]";
        public const string NoDocumentDownloadModel = "[IF:DOCUMENT:CANNOTDOWNLOAD]";
        /// <summary>
        /// The CANDOWNLOAD block and the CANNOTDOWNLOAD block both close with this one token, as in
        /// the two templates below.
        /// </summary>
        public const string NoDocumentDownloadEndModel = "[/IF:DOCUMENT:DOWNLOAD]";

        // field names and their tokens
        public const string NewsDocumentTitle = "TITLE";
        public const string NewsDocumentTitleToken = "[DOCUMENT:TITLE]";
        /// <summary>
        /// DESCRIPTION is used twice: "IF:DESCRIPTION" names the block that wraps it, and
        /// "DESCRIPTION" names the field printed inside.
        /// </summary>
        public const string NewsDocumentDescription = "IF:DESCRIPTION";
        public const string NewsDocumentDescriptionStart = "[IF:DOCUMENT:DESCRIPTION]";
        public const string NewsDocumentDescriptionEnd = "[/IF:DOCUMENT:DESCRIPTION]";
        public const string NewsDocumentDescriptionBig = "DESCRIPTION";
        public const string NewsDocumentDescriptionBigToken = "[DOCUMENT:DESCRIPTION]";
        public const string NewsDocumentLink = "LINK";
        public const string NewsDocumentLinkToken = "[DOCUMENT:LINK]";
        public const string NewsDocumentDate = "DATE";
        public const string NewsDocumentDateToken = "[DOCUMENT:DATE]";
        public const string NewsDocumentDownloads = "DOWNLOADS";
        public const string NewsDocumentDownloadsToken = "[DOCUMENT:DOWNLOADS]";
        public const string NewsDocumentFileName = "FILENAME";
        public const string NewsDocumentFileNameToken = "[DOCUMENT:FILENAME]";
        public const string NewsDocumentFileSize = "FILESIZE";
        public const string NewsDocumentFileSizeToken = "[DOCUMENT:FILESIZE]";
        public const string NewsDocumentExtension = "EXTENSION";
        public const string NewsDocumentExtensionToken = "[DOCUMENT:EXTENSION]";
        public const string NewsDocumentExtensionLower = "EXTENSIONLOWER";
        public const string NewsDocumentExtensionLowerToken = "[DOCUMENT:EXTENSIONLOWER]";
        public const string NewsDocumentUploadedBy = "UPLOADEDBY";
        public const string NewsDocumentUploadedByToken = "[DOCUMENT:UPLOADEDBY]";
        public const string NewsDocumentIcon = "ICON";
        public const string NewsDocumentIconToken = "[DOCUMENT:ICON]";
        public const string NewsDocumentTarget = "TARGET";
        public const string NewsDocumentTargetToken = "[DOCUMENT:TARGET]";

        // file-type icons: <module folder>images/icons/<extension>_32.png
        public const string Images = "images/icons/";
        public const string ImageExtensionType32 = "_32.png";
        public const string UnknonwnFileTypeImage = "images/icons/unknown_32.png";

        /// <summary>The download handler, relative to the module folder; the caller appends "&amp;PortalId=..." etc.</summary>
        public const string GetDocLink = "DocumentDownload.ashx?op=download";

        // the list's DisplayOrder setting, e.g. "SortBy:Title Desc"
        public const string SortByPrefix = "SortBy";
        public const string SortByOrder = "Order";
        public const string SortByDateUploaded = "DateUploaded";
        public const string SortByTitle = "Title";
        public const string SortDesc = "Desc";

        /// <summary>Template of the document list used when it is sent in a message.</summary>
        public const string MessageTemplateBody =
            "[HEADER]<ul>[/HEADER]" +
            "[REPEAT]<li>[IF:DOCUMENT:CANDOWNLOAD]<a href=\"[DOCUMENT:LINK]\">[DOCUMENT:TITLE]</a>[/IF:DOCUMENT:DOWNLOAD]" +
            "[IF:DOCUMENT:CANNOTDOWNLOAD][DOCUMENT:TITLE][/IF:DOCUMENT:DOWNLOAD] ([DOCUMENT:FILESIZE])</li>[/REPEAT]" +
            "[FOOTER]</ul>[/FOOTER]";

        /// <summary>Template of the document list used when the theme has none.</summary>
        public const string DefaultDocumentsPluginTemplateText =
            "[HEADER]<div class=\"edn_documents\"><ul>[/HEADER]" +
            "[REPEAT]<li class=\"edn_document\"><img src=\"[DOCUMENT:ICON]\" alt=\"[DOCUMENT:EXTENSION]\" /> " +
            "[IF:DOCUMENT:CANDOWNLOAD]<a href=\"[DOCUMENT:LINK]\" target=\"[DOCUMENT:TARGET]\">[DOCUMENT:TITLE]</a>[/IF:DOCUMENT:DOWNLOAD]" +
            "[IF:DOCUMENT:CANNOTDOWNLOAD]<span>[DOCUMENT:TITLE]</span>[/IF:DOCUMENT:DOWNLOAD]" +
            " <span class=\"edn_documentSize\">[DOCUMENT:FILESIZE]</span>" +
            "[IF:DOCUMENT:DESCRIPTION]<p>[DOCUMENT:DESCRIPTION]</p>[/IF:DOCUMENT:DESCRIPTION]</li>[/REPEAT]" +
            "[FOOTER]</ul></div>[/FOOTER]";

        #endregion
    }
}

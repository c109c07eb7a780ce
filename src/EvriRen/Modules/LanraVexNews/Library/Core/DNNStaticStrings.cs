namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Names used by the article-links block: the attributes of a linked article's XML (LinkView.ExistingArticleDataXml,
    /// one element found with ArticleNodePath), the field names of the link template ([ARTICLELINKFIELD:NAME],
    /// [ARTICLEDATA:NAME]), URL parts and separators.
    /// </summary>
    public static class DNNStaticStrings
    {
        public const string _cacheKey = "LanraVexNews_";

        // the linked article's element and its attributes
        public const string ArticleNodePath = "//article";
        public const string ImgAttrib_Src = "IMAGE";
        public const string DocumentTokenAttrib_ArticleID = "ARTICLEID";
        public const string DocumentTokenAttrib_Source_PortalID = "PORTALID";
        public const string DocumentTokenAttrib_UserID = "USERID";
        public const string DocumentTokenAttrib_AuthorDisplayName = "AUTHORALIASNAME";
        /// <summary>"moduleId-tabId" of the page the article opens in; empty for the current one.</summary>
        public const string DocumentTokenAttrib_Source_TabIDAndModuleID = "WHERETOOPENLINK";
        public const string DocumentTokenAttrib_Project = "TITLELINK";
        public const string DocumentTokenAttrib_Category = "DETAILTYPE";
        public const string DocumentTokenAttrib_Assigned_UserID = "DETAILTYPEDATA";

        // attributes that are also field names of the template
        public const string DocumentTokenAttrib_Name = "TITLE";
        public const string DocumentTokenAttrib_Description = "SUMMARY";
        public const string DocumentTokenAttrib_Text = "TEXT";
        public const string DocumentTokenAttrib_Content = "CONTENT";
        public const string DocumentTokenAttrib_Created = "CREATED";

        // field names of the template
        public const string DocumentTokenAttrib_ImageInDocument = "IMAGE:SRC";
        public const string TimeZoneToken = "TIMEZONE";
        public const string AuthorProfileToken = "AUTHOR";
        public const string DocumentLinkToken = "LINK";
        public const string LinkTargetToken = "TARGET";
        public const string LinkDescriptionAttrib_Name = "DESCRIPTION";
        public const string LinkURLAttrib_Name = "URL";

        // tokens
        public const string DocumentDateToken = "[ARTICLEDATA:CREATED]";
        public const string ModuleTimezoneToken = "[ARTICLEDATA:TIMEZONE]";

        /// <summary>End of a template token; a sized or formatted token is [PREFIX:value] up to it.</summary>
        public const string CommaSeparator = "]";
        public const string HyphenSeparator = "-";
        public const string ForwardSlash = "/";
        public const string SlashSlash = "//";
        public const string DoubleQuote = "\"";
        public const string DoubleQuoteEscaped = "&quot;";

        // the expression operators of [IF:field=value] / [IF:field!=value]; the callers keep the block when the
        // value matches on NotEqualOperator and remove it on EqualOperator, so the two names carry the opposite signs
        public const string NotEqualOperator = "=";
        public const string EqualOperator = "!=";

        /// <summary>Marks where the short part of an article's content ends.</summary>
        public const string ContentBreakMarker = "<!--articles splitter-->";

        // resized images: <home>/<DocumentImagesFolderPrefix><article id>/<width><height>[<ProportionalResizeMode>]<module id><ArticleImagesFolderName><image>
        public const string DocumentImagesFolderPrefix = "LanraVexNews/articleimages/";
        public const string ArticleImagesFolderName = "/";
        public const string ProportionalResizeMode = "_p";

        // the author profile columns of the author DataSet
        public const string UseCustomUrlField = "WebsiteUseDefaultPage";
        public const string CustomUrlField = "Website";
        public const string UserProfileIDField = "UserID";
        public const string One = "True";

        /// <summary>OpenLinksInPage value for "the current page" (else "tabId-...").</summary>
        public const string ZeroValue = "Current";

        // the author's article list: tabid=..&Event=<module>&AuthorIDQS=<user>&AuthorName=<name>
        public const string QueryStringPath2Parts = "tabid=";
        public const string QueryStringWithQMarkUserProfileID = "&Event=";
        public const string QueryStringCategoryPageNameAmp = "&";
        public const string QueryWithQMarkItemID = "&AuthorIDQS=";
        public const string QueryStringTitlePageAmp = "&AuthorName=";
        public const string QueryStringApostrophe = "Event=";
        public const string QueryStringItemIDPage = "AuthorIDQS=";
        public const string QueryStringTitlePage = "AuthorName=";
    }
}

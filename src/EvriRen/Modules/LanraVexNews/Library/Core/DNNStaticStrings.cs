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
        /// <summary>
        /// These must match the XML's attribute names exactly, because XML names are
        /// case-sensitive.
        /// </summary>
        public const string ImgAttrib_Src = "IMAGE";
        public const string DocumentTokenAttrib_ArticleID = "ARTICLEID";
        public const string DocumentTokenAttrib_Source_PortalID = "PORTALID";
        public const string DocumentTokenAttrib_UserID = "USERID";
        public const string DocumentTokenAttrib_AuthorDisplayName = "AUTHORALIASNAME";
        /// <summary>"moduleId-tabId" of the page the article opens in; empty for the current one.</summary>
        public const string DocumentTokenAttrib_Source_TabIDAndModuleID = "WHERETOOPENLINK";
        public const string DocumentTokenAttrib_TitleLink = "TITLELINK";
        public const string DocumentTokenAttrib_DetailType = "DETAILTYPE";
        public const string DocumentTokenAttrib_DetailTypeData = "DETAILTYPEDATA";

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
        public const string TokenEnd = "]";
        public const string HyphenSeparator = "-";
        public const string ForwardSlash = "/";
        public const string SlashSlash = "//";
        public const string DoubleQuote = "\"";
        /// <summary>
        /// Replaces a double quote inside a double-quoted HTML attribute value.
        /// </summary>
        public const string DoubleQuoteEscaped = "&quot;";

        // the expression operators of [IF:field=value] / [IF:field!=value]: the block is kept when the value
        // matches (EqualityOperator) or when it does not (InequalityOperator)
        public const string EqualityOperator = "=";
        /// <summary>
        /// "!=" contains "=", so an expression must be checked for "!=" first. Otherwise "a!=b"
        /// splits at the "=" into "a!" and "b".
        /// </summary>
        public const string InequalityOperator = "!=";

        /// <summary>Marks where the short part of an article's content ends.</summary>
        public const string ContentBreakMarker = "<!--articles splitter-->";

        // resized images: <home>/<DocumentImagesFolderPrefix><article id>/<width><height>[<ProportionalResizeMode>]<module id><ArticleImagesFolderName><image>
        public const string DocumentImagesFolderPrefix = "LanraVexNews/articleimages/";
        /// <summary>
        /// Example: article 42, 200×150 proportional, module 7, photo.jpg gives
        /// LanraVexNews/articleimages/42/200150_p7/photo.jpg.
        /// </summary>
        public const string ArticleImagesFolderName = "/";
        public const string ProportionalResizeMode = "_p";

        // the author profile columns of the author DataSet
        public const string UseCustomUrlField = "WebsiteUseDefaultPage";
        public const string CustomUrlField = "Website";
        public const string UserProfileIDField = "UserID";
        /// <summary>
        /// Compared with the profile's text. bool.ToString() gives this same "True".
        /// </summary>
        public const string TrueText = "True";

        /// <summary>OpenLinksInPage value for "the current page" (else "tabId-...").</summary>
        public const string CurrentPageValue = "Current";

        // the author's article list: tabid=..&Event=<module>&AuthorIDQS=<user>&AuthorName=<name>
        public const string TabIdQuery = "tabid=";
        /// <summary>
        /// Example: tabid=56&amp;Event=7&amp;AuthorIDQS=12&amp;AuthorName=Ann.
        /// </summary>
        public const string AndEventQuery = "&Event=";
        public const string Ampersand = "&";
        public const string AndAuthorIdQuery = "&AuthorIDQS=";
        public const string AndAuthorNameQuery = "&AuthorName=";
        /// <summary>
        /// The same names without the leading ampersand.
        /// </summary>
        public const string EventQuery = "Event=";
        public const string AuthorIdQuery = "AuthorIDQS=";
        public const string AuthorNameQuery = "AuthorName=";
    }
}

namespace EvriRen.Modules.LanraVexNews.Tokens
{
    /// <summary>
    /// Tokens of the article-links template. The template has four parts: header, an item for a URL or page link,
    /// an item for a linked article, and footer. A link item's fields are [ARTICLELINKFIELD:NAME], a linked
    /// article's fields [ARTICLEDATA:NAME] (names in DNNStaticStrings).
    /// </summary>
    public static class TokenStrings
    {
        // the parts (the callers skip 21, 19, 30 and 21 characters: the lengths of the start tokens)
        public const string START_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token = "[ARTICLELINKS:HEADER]";
        public const string STOP_FRIENDLYURL_PARTIAL_DOCUMENT_TEMPLATE_Token = "[/ARTICLELINKS:HEADER]";
        public const string START_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token = "[ARTICLELINKS:ITEM]";
        public const string STOP_FRIENDLYURL_DOCUMENT_LOOP_TEMPLATE_Token = "[/ARTICLELINKS:ITEM]";
        public const string START_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token = "[ARTICLELINKS:ARTICLEDOCUMENT]";
        public const string STOP_FRIENDLYURL_IMAGE_LOOP_TEMPLATE_Token = "[/ARTICLELINKS:ARTICLEDOCUMENT]";
        public const string START_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token = "[ARTICLELINKS:FOOTER]";
        public const string STOP_FRIENDLYURL_PAGE_LOOP_TEMPLATE_Token = "[/ARTICLELINKS:FOOTER]";

        // field prefixes (18 and 13 characters, as the callers skip)
        public const string LINK_FIELD_TOKEN_START = "[ARTICLELINKFIELD:";
        public const string DOCUMENT_FIELD_TOKEN_START = "[ARTICLEDATA:";

        // link item fields
        public const string LINK_TITLE_START_Token = "[ARTICLELINKFIELD:TITLE]";
        public const string LINK_DESCRIPTION_START_Token = "[ARTICLELINKFIELD:DESCRIPTION]";
        public const string LINK_URL_START_Token = "[ARTICLELINKFIELD:URL]";
        public const string LINK_TARGET_START_Token = "[ARTICLELINKFIELD:TARGET]";

        // linked article fields; the *_WITH_LENGTH_* forms are [ARTICLEDATA:NAME:length], DATE's [ARTICLEDATA:CREATED:format]
        public const string DOCUMENT_TITLE_START_Token = "[ARTICLEDATA:TITLE]";
        public const string DOCUMENT_TITLE_WITH_LENGTH_START_Token = "[ARTICLEDATA:TITLE:";
        public const string DOCUMENT_SUMMARY_START_Token = "[ARTICLEDATA:SUMMARY]";
        public const string DOCUMENT_SUMMARY_WITH_LENGTH_START_Token = "[ARTICLEDATA:SUMMARY:";
        public const string DOCUMENT_TEXT_START_Token = "[ARTICLEDATA:TEXT]";
        public const string DOCUMENT_TEXT_WITH_LENGTH_START_Token = "[ARTICLEDATA:TEXT:";
        public const string DOCUMENT_CONTENT_START_Token = "[ARTICLEDATA:CONTENT]";
        public const string DOCUMENT_CONTENT_WITH_LENGTH_START_Token = "[ARTICLEDATA:CONTENT:";
        public const string DOCUMENT_DATE_START_Token = "[ARTICLEDATA:CREATED:";
        public const string DOCUMENT_AUTHOR_Token = "[ARTICLEDATA:AUTHOR]";
        public const string AUTHOR_PROFILE_URL_Token = "[ARTICLEDATA:AUTHORURL]";
        public const string DOCUMENT_LINKED_FROM_ARTICLE_Token = "[ARTICLEDATA:LINK]";
        public const string ARTICLE_LINK_TARGET_Token = "[ARTICLEDATA:TARGET]";

        // the linked article's image: [IF:ARTICLEDATA:IMAGE]..[/IF:ARTICLEDATA:IMAGE] is shown when it has one,
        // [IFNOT:ARTICLEDATA:IMAGE]..[/IF:ARTICLEDATA:IMAGE] when not; [ARTICLEDATA:IMAGE:SRC] is its thumbnail URL,
        // [ARTICLEDATA:IMAGE:WIDTH:w:HEIGHT:h:SRC] the URL of a copy of that size
        public const string IMAGE_IN_DOCUMENT_OPEN_TAG = "[IF:ARTICLEDATA:IMAGE]";
        public const string IMAGE_IN_DOCUMENT_CLOSE_TAG = "[/IF:ARTICLEDATA:IMAGE]";
        public const string IMAGE_IN_DOCUMENT_WRAPPER_OPEN_TAG = "[IF:ARTICLEDATA:IMAGE]";
        public const string IMAGE_IN_DOCUMENT_WRAPPER_CLOSE_TAG = "[/IF:ARTICLEDATA:IMAGE]";
        public const string EDD_IMAGE_IN_DOCUMENT_0_Token = "[IFNOT:ARTICLEDATA:IMAGE]";
        public const string EDD_IMAGE_IN_DOCUMENT_SIZED_0_Token = "[ARTICLEDATA:IMAGE:SRC]";
        public const string EDD_IMAGE_IN_DOCUMENT_SIZED_START_Token = "[ARTICLEDATA:IMAGE:WIDTH:";

        /// <summary>Start of a token embedded in article content, removed from linked articles' content.</summary>
        public const string EMBEDDED_TOKEN_START = "<!-- articleSplitter@@";

        // conditional blocks of a link item: [IF:LINKTARGET=_blank] ... [/IF]
        public const string START_DIRECTIVE_TOKEN = "[IF:";
        public const string STOP_DIRECTIVE_ALTERNATE_TOKEN = "[/IF]";
        public const string LinkTargetToken = "LINKTARGET";

        public const string EmptySpace = " ";

        /// <summary>The links template used when the module asks for the default one.</summary>
        public const string FriendlyURLDefaultTemplateHTML =
            "[ARTICLELINKS:HEADER]<div class=\"edn_articleLinks\"><ul>[/ARTICLELINKS:HEADER]" +
            "[ARTICLELINKS:ITEM]<li><a href=\"[ARTICLELINKFIELD:URL]\" target=\"[ARTICLELINKFIELD:TARGET]\">[ARTICLELINKFIELD:TITLE]</a>" +
            " <span>[ARTICLELINKFIELD:DESCRIPTION]</span></li>[/ARTICLELINKS:ITEM]" +
            "[ARTICLELINKS:ARTICLEDOCUMENT]<li>[IF:ARTICLEDATA:IMAGE]<img src=\"[ARTICLEDATA:IMAGE:SRC]\" alt=\"\" />[/IF:ARTICLEDATA:IMAGE]" +
            "<a href=\"[ARTICLEDATA:LINK]\" target=\"[ARTICLEDATA:TARGET]\">[ARTICLEDATA:TITLE]</a> <span>[ARTICLEDATA:SUMMARY]</span></li>[/ARTICLELINKS:ARTICLEDOCUMENT]" +
            "[ARTICLELINKS:FOOTER]</ul></div>[/ARTICLELINKS:FOOTER]";

        /// <summary>The links template used when the theme's template file is missing or empty.</summary>
        public const string FriendlyURLFallbackTemplateHTML =
            "[ARTICLELINKS:HEADER]<ul class=\"edn_articleLinks\">[/ARTICLELINKS:HEADER]" +
            "[ARTICLELINKS:ITEM]<li><a href=\"[ARTICLELINKFIELD:URL]\" target=\"[ARTICLELINKFIELD:TARGET]\">[ARTICLELINKFIELD:TITLE]</a></li>[/ARTICLELINKS:ITEM]" +
            "[ARTICLELINKS:ARTICLEDOCUMENT]<li><a href=\"[ARTICLEDATA:LINK]\" target=\"[ARTICLEDATA:TARGET]\">[ARTICLEDATA:TITLE]</a></li>[/ARTICLELINKS:ARTICLEDOCUMENT]" +
            "[ARTICLELINKS:FOOTER]</ul>[/ARTICLELINKS:FOOTER]";
    }
}

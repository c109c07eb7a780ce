namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// A link of an article.
    /// </summary>
    public class LinkView
    {
        public LinkType Type { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>Protocol of a URL link, e.g. "http:".</summary>
        public string Protocol { get; set; }

        /// <summary>A URL link's address without the protocol.</summary>
        public string URL { get; set; }

        public int? TabID { get; set; }

        /// <summary>The linked article of a Document link.</summary>
        public int ArticleID { get; set; }

        /// <summary>XML describing the linked article (title, URL, image).</summary>
        public string ExistingArticleDataXml { get; set; }

        public string Target { get; set; }
    }
}

/*
 * Holds one related article's columns for the related-articles block. Article.RelatedArticleList
 * fills one per visible article joined through LanraVexNews_RelatedArticles, ordered by position
 * and then newest publish date. It loads each one's categories by a separate lookup. The class is
 * a plain data holder with no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Categories;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public partial class Article
    {
        /// <summary>An article related to the opened one, as the related-articles block shows it.</summary>
        public class RelatedArticle
        {
            public int ArticleID { get; set; }

            public int PortalID { get; set; }

            /// <summary>
            /// Null when the row's UserID column is null.
            /// </summary>
            public int? UserID { get; set; }

            public string AuthorAliasName { get; set; }

            public string Title { get; set; }

            public string SubTitle { get; set; }

            public string Summary { get; set; }

            public string Article { get; set; }

            public string ArticleImage { get; set; }

            public string TitleLink { get; set; }

            public string DetailType { get; set; }

            public string DetailTypeData { get; set; }

            /// <summary>"moduleId-tabId" of the page the article opens in; empty for the current one.</summary>
            public string WhereToOpenLink { get; set; }

            public int? CFGroupeID { get; set; }

            public DateTime PublishDate { get; set; }

            public bool EventArticle { get; set; }

            public int? RecurringID { get; set; }

            public ArticleEventInfo EventInfo { get; set; }

            public List<CatalogCategory> Categories { get; set; }
        }
    }
}

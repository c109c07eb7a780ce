using System;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Gallery items shown inside an article's text.
    /// </summary>
    public static class NewsGalleryContentController
    {
        /// <summary>Gallery counts of listed articles (the files only name the type).</summary>
        public class ArticleGalleryCount
        {
        }

        /// <summary>The items (comma-separated ids) of the article's gallery: one row per item.</summary>
        public static DataSet GetArticleGaleriesForEditArticle(int galleryID, string galleryItemIDs)
        {
            throw new NotImplementedException("Gallery images inside article text and lightbox");
        }
    }
}

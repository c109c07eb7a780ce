using System;
using System.Data;
using System.Linq;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Gallery items shown inside an article's text: rows of LanraVexNews_GalleryItems, files of the portal's folder.
    /// </summary>
    public static class NewsGalleryContentController
    {
        /// <summary>Gallery counts of listed articles.</summary>
        public class ArticleGalleryCount
        {
        }

        /// <summary>The items (comma-separated ids) of the article's gallery: one row per item (ObjectID, GalleryID, FileName, MediaType).</summary>
        public static DataSet GetArticleGaleriesForEditArticle(int galleryID, string galleryItemIDs)
        {
            int id;
            // Only entries that parse as int survive, rewritten by int.Parse, so only integers
            // reach the SQL text. For example " 5,x,7" gives "5,7". A null argument throws. An
            // empty or all-invalid list leaves the IN list empty.
            string ids = string.Join(",", galleryItemIDs.Split(',').Where(i => int.TryParse(i, out id)).Select(int.Parse));
            DataSet result = new DataSet();
            result.Tables.Add(DataConnection.ExecuteTable(
                "SELECT [ObjectID], [GalleryID], [FileName], [MediaType] FROM [LanraVexNews_GalleryItems] WHERE [GalleryID] = @GalleryID AND [ObjectID] IN (" + ids + ")",
                "@GalleryID", galleryID));
            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.Documents;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article documents.
    /// </summary>
    public static class DocumentDataDB
    {
        /// <summary>The article's documents (only documentID when it has a value), localized, with the user's download rights.</summary>
        public static List<ArticleDocumentShortData> GetArticleDocumentsShortData(int articleID, int? documentID, string localeCode, int userID)
        {
            throw new NotImplementedException("Article documents / downloads");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article documents: rows of LanraVexNews_Documents, files of the portal's LanraVexNews/Documents folder. The
    /// download right comes from the article's or the module's permissions (no document has roles of its own).
    /// </summary>
    public static class DocumentDataDB
    {
        /// <summary>Folder of the documents' files, relative to the portal's home directory.</summary>
        public const string DocumentsFolder = "LanraVexNews/Documents/";

        /// <summary>The article's documents (only documentID when it has a value), in their order.</summary>
        public static List<ArticleDocumentShortData> GetArticleDocumentsShortData(int articleID, int? documentID, string localeCode, int userID)
        {
            DataTable table = DataConnection.ExecuteTable(
                "SELECT d.*, u.[DisplayName] FROM [LanraVexNews_Documents] d LEFT JOIN [Users] u ON u.[UserID] = d.[UserID] " +
                "WHERE d.[ArticleID] = @ArticleID AND (@DocumentID IS NULL OR d.[DocumentID] = @DocumentID) ORDER BY d.[DocumentID]",
                "@ArticleID", articleID, "@DocumentID", documentID);
            List<ArticleDocumentShortData> documents = new List<ArticleDocumentShortData>();
            foreach (DataRow row in table.Rows)
            {
                string fileName = Convert.ToString(row["FileName"]);
                documents.Add(new ArticleDocumentShortData
                {
                    DocumentID = Convert.ToInt32(row["DocumentID"]),
                    Title = Convert.ToString(row["Title"]),
                    Description = Convert.ToString(row["Description"]),
                    FileName = fileName,
                    Extension = Path.GetExtension(fileName).TrimStart('.'),
                    FileSize = Convert.ToInt64(row["FileSize"]),
                    DateUploaded = DataConnection.ToDate(row["DateUploaded"]).Value,
                    NumberOfDownloads = Convert.ToInt32(row["NumberOfDownloads"]),
                    OwnerDisplayName = Convert.ToString(row["DisplayName"]),
                    Target = Convert.ToString(row["Target"])
                });
            }
            return documents;
        }

        /// <summary>Counts a download of the document.</summary>
        public static void AddDownload(int documentID)
        {
            DataConnection.ExecuteNonQuery("UPDATE [LanraVexNews_Documents] SET [NumberOfDownloads] = [NumberOfDownloads] + 1 WHERE [DocumentID] = @DocumentID", "@DocumentID", documentID);
        }
    }
}

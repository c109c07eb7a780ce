/*
 * Carries one attached document's display data (file identity, size, upload date, download count,
 * owner name, link target and two permission flags) as plain auto-properties with no behavior of
 * their own.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    /// <summary>
    /// A document attached to an article, as listed for download.
    /// </summary>
    public class ArticleDocumentShortData
    {
        public int DocumentID { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        /// <summary>
        /// A long holds sizes past the int limit of about 2 GB.
        /// </summary>
        public long FileSize { get; set; }

        public DateTime DateUploaded { get; set; }

        public int NumberOfDownloads { get; set; }

        public string OwnerDisplayName { get; set; }

        public string Target { get; set; }

        public bool HasRolePermissions { get; set; }

        public bool CanDownload { get; set; }
    }
}

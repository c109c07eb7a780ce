/*
 * Reads an article's links with one query and turns each row into a LinkView. A LEFT JOIN attaches
 * the linked article only when it meets NewsDataController.VisibleCondition. The WHERE clause then
 * drops Document links that have no such match. Each stored URL is split into protocol and
 * remainder. Document links also get the linked article's data as an XML string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Article links: rows of LanraVexNews_ArticleLinks. A Document link is shown only while its linked article is
    /// visible (active, approved, published, not expired).
    /// </summary>
    public static class NewsLinksDB
    {
        /// <summary>The article's links the user may see, in their order.</summary>
        public static List<LinkView> GetArticleLinks(int articleID, int portalID, int moduleID, int userID, bool permShowAllCategories, bool isAdminOrSuperUser, bool permissionsPMSource, string localeCode, bool showAllCategories, bool articlePMSource)
        {
            // @PortalID and @Now are bound here although only the join condition can use them.
            // Rows come back by Position, then LinkID for ties.
            DataTable table = DataConnection.ExecuteTable(
                "SELECT l.*, a.[PortalID], a.[Title] AS [ArticleTitle], a.[TitleLink], a.[DetailType], a.[DetailTypeData] FROM [LanraVexNews_ArticleLinks] l " +
                "LEFT JOIN [LanraVexNews_Articles] a ON a.[ArticleID] = l.[LinkedArticleID] AND " + NewsDataController.VisibleCondition +
                " WHERE l.[ArticleID] = @ArticleID AND (l.[LinkType] <> 'Document' OR a.[ArticleID] IS NOT NULL) ORDER BY l.[Position], l.[LinkID]",
                "@ArticleID", articleID, "@PortalID", portalID, "@Now", DateTime.UtcNow);
            List<LinkView> links = new List<LinkView>();
            foreach (DataRow row in table.Rows)
            {
                // Enum.Parse ignores case here and throws if the stored LinkType text names no
                // LinkType member.
                LinkView link = new LinkView
                {
                    Type = (LinkType)Enum.Parse(typeof(LinkType), Convert.ToString(row["LinkType"]), true),
                    Title = Convert.ToString(row["Title"]),
                    Description = Convert.ToString(row["Description"]),
                    TabID = row["TabID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["TabID"]),
                    Target = Convert.ToString(row["Target"])
                };
                string url = Convert.ToString(row["URL"]);
                int slashes = url.IndexOf("//", StringComparison.Ordinal);
                link.Protocol = slashes > 0 ? url.Substring(0, slashes) : "http:";
                link.URL = slashes > 0 ? url.Substring(slashes + 2) : url;
                if (link.Type == LinkType.Document)
                {
                    // LinkedArticleID is not null here, because the WHERE clause kept only
                    // Document rows that matched an article in the join.
                    link.ArticleID = Convert.ToInt32(row["LinkedArticleID"]);
                    // The values come from the joined article's columns, and the source portal is
                    // that article's own PortalID.
                    link.ExistingArticleDataXml = new XElement("article",
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_ArticleID, link.ArticleID),
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_Source_PortalID, row["PortalID"]),
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_Name, Convert.ToString(row["ArticleTitle"])),
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_TitleLink, Convert.ToString(row["TitleLink"])),
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_DetailType, Convert.ToString(row["DetailType"])),
                        new XAttribute(DNNStaticStrings.DocumentTokenAttrib_DetailTypeData, Convert.ToString(row["DetailTypeData"]))).ToString();
                }
                links.Add(link);
            }
            return links;
        }
    }
}

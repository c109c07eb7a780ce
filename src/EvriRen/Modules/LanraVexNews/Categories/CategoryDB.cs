/*
 * Reads the module's categories from SQLite through DataConnection and turns each row into a
 * CatalogCategory. Most reads start from TreeQuery, which gives every category its depth, and add
 * their own WHERE or JOIN to it. ToCategory reads that Level column, so it only takes rows
 * produced by TreeQuery. The breadcrumb read works the other way: it starts at an article's first
 * category, climbs up through its parents, and returns only ids and names.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    /// <summary>Reads categories (LanraVexNews_Categories). The module stores one language, so localeCode is not used.</summary>
    public static class CategoryDB
    {
        /// <summary>
        /// The tree starts with the top categories at Level 0 and places each child one level below
        /// its parent, so A &gt; B &gt; C gives levels 0, 1 and 2. A category whose parent chain
        /// never reaches a top category gets no Level and is dropped by the inner join. The tree
        /// covers every portal, so callers filter by portal themselves. The text ends with a space
        /// so that callers can append WHERE or INNER JOIN directly.
        /// </summary>
        private const string TreeQuery =
            "WITH RECURSIVE [tree]([CategoryID], [Level]) AS ("
            + "SELECT [CategoryID], 0 FROM [LanraVexNews_Categories] WHERE [ParentCategoryID] IS NULL "
            + "UNION ALL SELECT c.[CategoryID], t.[Level] + 1 FROM [LanraVexNews_Categories] c INNER JOIN [tree] t ON c.[ParentCategoryID] = t.[CategoryID]) "
            + "SELECT c.*, t.[Level] FROM [LanraVexNews_Categories] c INNER JOIN [tree] t ON t.[CategoryID] = c.[CategoryID] ";

        /// <summary>The sub-categories of a category (0: the portal's top categories), in their order.</summary>
        public static List<CatalogCategory> GetCategories(int portalId, int moduleId, int parentCategoryId, string localeCode)
        {
            // A positive parentCategoryId selects that category's children, and anything else
            // selects the top categories. Categories with the same Position are sorted by name.
            DataTable table = DataConnection.ExecuteTable(
                TreeQuery + "WHERE c.[PortalID] = @PortalID AND " + (parentCategoryId > 0 ? "c.[ParentCategoryID] = @ParentID" : "c.[ParentCategoryID] IS NULL")
                + " ORDER BY c.[Position], c.[CategoryName]",
                "@PortalID", portalId, "@ParentID", parentCategoryId);
            List<CatalogCategory> categories = new List<CatalogCategory>();
            foreach (DataRow row in table.Rows)
            {
                categories.Add(ToCategory(row));
            }
            return categories;
        }

        /// <summary>The categories of an article, in their order.</summary>
        public static List<CatalogCategory> GetArticleCategories(int articleId)
        {
            // There is no portal condition here, because the article's own category links decide
            // which rows come back.
            DataTable table = DataConnection.ExecuteTable(TreeQuery + "INNER JOIN [LanraVexNews_ArticleCategories] ac ON ac.[CategoryID] = c.[CategoryID] WHERE ac.[ArticleID] = @ArticleID ORDER BY c.[Position], c.[CategoryName]", "@ArticleID", articleId);
            List<CatalogCategory> categories = new List<CatalogCategory>();
            foreach (DataRow row in table.Rows)
            {
                categories.Add(ToCategory(row));
            }
            return categories;
        }

        /// <summary>A category; null when there is none.</summary>
        public static CatalogCategory GetNewsCategory(int categoryId, string localeCode)
        {
            // A category is found only if it lies in the tree, because ToCategory needs its Level.
            DataTable table = DataConnection.ExecuteTable(TreeQuery + "WHERE c.[CategoryID] = @CategoryID", "@CategoryID", categoryId);
            return table.Rows.Count == 0 ? null : ToCategory(table.Rows[0]);
        }

        /// <summary>A category; null when there is none.</summary>
        public static CatalogCategory GetCategory(int categoryId, string localeCode)
        {
            return GetNewsCategory(categoryId, localeCode);
        }

        /// <summary>The name of one of the portal's categories; empty when there is none.</summary>
        public static string GetCategoryName(int portalId, int categoryId, string localeCode)
        {
            object name = DataConnection.ExecuteScalar("SELECT [CategoryName] FROM [LanraVexNews_Categories] WHERE [PortalID] = @PortalID AND [CategoryID] = @CategoryID", "@PortalID", portalId, "@CategoryID", categoryId);
            // A null result and a NULL name both become an empty string.
            return name == null || name == DBNull.Value ? string.Empty : Convert.ToString(name);
        }

        /// <summary>The path (category id to name) from the top category down to the article's first category.</summary>
        public static OrderedDictionary GetCategoriesForBreadCrumb(int portalId, int moduleId, int articleId, string localeCode)
        {
            // The seed is the article's first category in the portal, by Position and then name,
            // at Depth 0. Each step adds the parent with a Depth one higher, until a category has
            // no parent. For C under B under A the rows are C 0, B 1, A 2, so sorting by Depth
            // descending gives A, B, C. If the article has no category in the portal, the seed id
            // is NULL and the result is empty.
            DataTable table = DataConnection.ExecuteTable(
                "WITH RECURSIVE [path]([CategoryID], [Depth]) AS (SELECT (SELECT ac.[CategoryID] FROM [LanraVexNews_ArticleCategories] ac "
                + "INNER JOIN [LanraVexNews_Categories] c ON c.[CategoryID] = ac.[CategoryID] WHERE ac.[ArticleID] = @ArticleID AND c.[PortalID] = @PortalID "
                + "ORDER BY c.[Position], c.[CategoryName] LIMIT 1), 0 "
                + "UNION ALL SELECT c.[ParentCategoryID], p.[Depth] + 1 FROM [LanraVexNews_Categories] c INNER JOIN [path] p ON c.[CategoryID] = p.[CategoryID] WHERE c.[ParentCategoryID] IS NOT NULL) "
                + "SELECT c.[CategoryID], c.[CategoryName] FROM [path] p INNER JOIN [LanraVexNews_Categories] c ON c.[CategoryID] = p.[CategoryID] ORDER BY p.[Depth] DESC",
                "@ArticleID", articleId, "@PortalID", portalId);
            // The OrderedDictionary keeps the top-down order and is keyed by category id.
            OrderedDictionary categories = new OrderedDictionary();
            foreach (DataRow row in table.Rows)
            {
                categories.Add(Convert.ToInt32(row["CategoryID"]), Convert.ToString(row["CategoryName"]));
            }
            return categories;
        }

        private static CatalogCategory ToCategory(DataRow row)
        {
            // NULL text and NULL image become empty strings, and a NULL parent becomes null.
            // ViewHtml is not set here.
            return new CatalogCategory
            {
                CategoryID = Convert.ToInt32(row["CategoryID"]),
                PortalID = Convert.ToInt32(row["PortalID"]),
                ParentCategoryID = row["ParentCategoryID"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["ParentCategoryID"]),
                CategoryName = Convert.ToString(row["CategoryName"]),
                CategoryText = row["CategoryText"] == DBNull.Value ? string.Empty : Convert.ToString(row["CategoryText"]),
                CategoryImage = row["CategoryImage"] == DBNull.Value ? string.Empty : Convert.ToString(row["CategoryImage"]),
                Level = Convert.ToInt32(row["Level"])
            };
        }
    }
}

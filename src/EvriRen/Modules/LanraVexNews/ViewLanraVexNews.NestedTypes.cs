/*
 * Nested helper types and static accessors for the ViewLanraVexNews control. Most of the classes
 * capture one value in a public field (a template group scope and field row, a search term, a list
 * of category ids, a locale pair, a catalog category) and expose a bool method whose signature
 * fits a predicate delegate, as CategoryFilter shows by passing its inner method to
 * Enumerable.Any. The captured field has to be assigned before the match method runs, because each
 * method dereferences it directly. The serializable classes hold list-cache values and the outcome
 * of an article-id lookup, and ArticleTitleSource pairs a key with a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using DotNetNuke.Entities.Modules;
using System.Web.UI;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Library.Core;
using System.Data;
using Localization = EvriRen.Modules.LanraVexNews.Library.Support.Localization;
using System.Web.UI.WebControls;
using DotNetNuke.Common.Utilities;
using System.Web.Services;
using EvriRen.Modules.LanraVexNews.Documents;
using System.Data.SqlClient;
using DotNetNuke.Framework;
using System.Linq.Expressions;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.Library.Support;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class ViewLanraVexNews : Library.Core.NewsBase
    {
        #region

        /// <summary>
        /// Static accessor with the shape of a key selector, returning the document's upload date
        /// unchanged.
        /// </summary>
        private static DateTime GetDateUploaded(ArticleDocumentShortData document)
        {
            return document.DateUploaded;
        }

        /// <summary>
        /// Returns the document's Title unchanged; GetDocumentTitle below does exactly the same.
        /// </summary>
        private static string GetTitle(ArticleDocumentShortData document)
        {
            return document.Title;
        }

        private static string GetDocumentTitle(ArticleDocumentShortData document)
        {
            return document.Title;
        }

        /// <summary>
        /// string.Equals(string) is ordinal and case-sensitive, so the method name must match the
        /// looked-up string exactly; a null method throws before the comparison.
        /// </summary>
        private static bool IsNamedMethod(MethodInfo method)
        {
            return method.Name.Equals(StringTable.StringLookup.Get(119540));
        }

        #endregion

        #region List cache

        /// <summary>
        /// Marked Serializable so instances can go through serialization; it keeps the item counts,
        /// the feature flags and the CachedContent and CachedPaging strings together as one cached
        /// unit.
        /// </summary>
        [Serializable]
        private sealed class ListContentCacheData
        {
            public int AllContentCount { get; set; }
            public int NumberOfListArticles { get; set; }
            public bool IncludeAddThis { get; set; }
            public string AddThisProfileId { get; set; }
            public bool InitContactForm { get; set; }
            public bool InitAuthorFullInfo { get; set; }
            public bool InitHtmlComments { get; set; }
            public bool IncludeGravityGalleryInList { get; set; }
            public bool InitSecondaryList { get; set; }
            public string CachedContent { get; set; }
            public string CachedPaging { get; set; }
        }

        #endregion

        #region

        /// <summary>
        /// Plain mutable pair of a custom field id and its value, with no validation on either
        /// property.
        /// </summary>
        private sealed class CommentItem
        {
            private string customFieldId;
            private string customFieldValue;

            public string CustomFieldID
            {
                get { return customFieldId; }
                set { customFieldId = value; }
            }
            public string CustomFieldValue
            {
                get { return customFieldValue; }
                set { customFieldValue = value; }
            }
        }

        /// <summary>
        /// Key and Value are read-write, while Id and Label are read-only aliases of the same two
        /// fields.
        /// </summary>
        private struct ArticleTitleSource
        {
            private string key;
            private string value;

            public ArticleTitleSource(string key, string value)
            {
                // Assigning default first makes every field definitely assigned, which C# requires
                // before a struct constructor can call its own property setters.
                this = default(ArticleTitleSource);
                this.Key = key;
                this.Value = value;
            }

            public string Key
            {
                get { return key; }
                set { key = value; }
            }
            public string Value
            {
                get { return value; }
                // The backing field shares its name with the setter's implicit parameter, so
                // "this." is what sends the assignment to the field rather than back to the
                // parameter.
                set { this.value = value; }
            }
            public string Id
            {
                get { return key; }
            }
            public string Label
            {
                get { return value; }
            }
        }

        /// <summary>
        /// Serializable like the list cache; RecurringID is nullable so that "no value" stays
        /// distinct from zero.
        /// </summary>
        [Serializable]
        private class FilterArticleByIdCache
        {
            public bool ArticleExists { get; set; }
            public int ArticleID { get; set; }
            public int? RecurringID { get; set; }
        }
        #endregion

        #region

        /// <summary>
        /// Holds the group id in a public field, so every context that references the same scope
        /// object sees any change to it.
        /// </summary>
        private sealed class TemplateGroupScope
        {
            public int _TemplateGroupID;
        }
        private sealed class CustomFieldContext
        {
            public TemplateGroupScope GroupScope;
            public DataRow field;

            /// <summary>
            /// Builds "&lt;groupId&gt;_&lt;fieldId&gt;_" and checks that it occurs anywhere in the
            /// lower-cased control id; for group 3 and FieldID 12 the pattern is "3_12_", which
            /// "txt3_12_title" contains. Only the control id is lower-cased, and MatchesGroupRow
            /// below is identical.
            /// </summary>
            public bool MatchesGroupRowLower(string controlId)
            {
                return controlId.ToLower().Contains(GroupScope._TemplateGroupID + @"_" + field[Library.Support.DatabaseSchema.ArticleTemplateFields.FIELD_NAME_FieldID].ToString() + @"_");
            }
            public bool MatchesGroupRow(string controlId)
            {
                return controlId.ToLower().Contains(GroupScope._TemplateGroupID + @"_" + field[Library.Support.DatabaseSchema.ArticleTemplateFields.FIELD_NAME_FieldID].ToString() + @"_");
            }
        }
        private sealed class LabelFieldContext
        {
            public TemplateGroupScope GroupScope;
            public DataRow field;

            /// <summary>
            /// Requires an exact, case-sensitive match rather than a substring: group 3 with
            /// FieldID 12 matches only the key "3_12_custom_".
            /// </summary>
            public bool MatchesKey(ArticleTitleSource source)
            {
                return source.Key == GroupScope._TemplateGroupID + @"_" + field[Library.Support.DatabaseSchema.ArticleTemplateFields.FIELD_NAME_FieldID].ToString() + @"_custom_";
            }
        }
        #endregion

        #region

        private sealed class SearchTermFilter
        {
            public string urlSearchTerm;

            /// <summary>
            /// Ignores case using invariant-culture rules; two nulls compare equal, while null
            /// against a non-null term does not.
            /// </summary>
            public bool MatchesSearchTerm(string term)
            {
                return string.Equals(term, urlSearchTerm, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        #endregion

        #region
        private sealed class CustomFieldKeyFilter
        {
            public string[] key_cfid;

            /// <summary>
            /// Reads only the second element, so key_cfid needs at least two entries or an index
            /// exception is thrown; with {"a","7"} the item "x_custom_7" matches because the test
            /// is a substring check.
            /// </summary>
            public bool ContainsCustomFieldKey(string item)
            {
                return item.Contains(@"custom_" + key_cfid[1]);
            }
        }
        private sealed class CategoryFilter
        {
            public List<string> categoryIds;

            /// <summary>
            /// Each call allocates a closure that captures the category, then checks whether any
            /// string id equals Category.Id.ToString(); the comparison is textual, so "07" does not
            /// match id 7.
            /// </summary>
            public bool MatchesCategory(Article.Category category)
            {
                ViewLanraVexNews.CategoryFilter.CategoryClosure closure = new ViewLanraVexNews.CategoryFilter.CategoryClosure();
                closure.Owner = this;
                closure.Category = category;
                return Enumerable.Any<string>(this.categoryIds, new Func<string, bool>(closure.MatchesId));
            }

            private sealed class CategoryClosure
            {
                public ViewLanraVexNews.CategoryFilter Owner;
                public Article.Category Category;

                public bool MatchesId(string id)
                {
                    return id == Category.Id.ToString();
                }
            }
        }
        /// <summary>
        /// Behaves exactly like CategoryFilter: a textual comparison of each listed id against the
        /// category's Id.
        /// </summary>
        private sealed class CategoryIdFilter
        {
            public List<string> categoryIds;

            public bool MatchesCategoryId(Article.Category category)
            {
                ViewLanraVexNews.CategoryIdFilter.CategoryIdClosure closure = new ViewLanraVexNews.CategoryIdFilter.CategoryIdClosure();
                closure.Owner = this;
                closure.Category = category;
                return Enumerable.Any<string>(this.categoryIds, new Func<string, bool>(closure.MatchesId));
            }

            private sealed class CategoryIdClosure
            {
                public ViewLanraVexNews.CategoryIdFilter Owner;
                public Article.Category Category;

                public bool MatchesId(string id)
                {
                    return id == Category.Id.ToString();
                }
            }
        }

        #endregion

        #region

        private sealed class LocaleFilter
        {
            public KeyValuePair<string, DotNetNuke.Services.Localization.Locale> locale;

            /// <summary>
            /// Ordinal comparison of the localization's LocaleCode with the dictionary key, so
            /// "en-US" does not match "en-us"; MatchesLocaleKey, and both methods of
            /// LocaleKeyFilter, run the same test.
            /// </summary>
            public bool MatchesLocale(Article.Localization localization)
            {
                return localization.LocaleCode == locale.Key;
            }
            public bool MatchesLocaleKey(Article.Localization localization)
            {
                return localization.LocaleCode == locale.Key;
            }
        }
        private sealed class LocaleKeyFilter
        {
            public KeyValuePair<string, DotNetNuke.Services.Localization.Locale> locale;

            public bool MatchesArticleLocale(Article.Localization localization)
            {
                return localization.LocaleCode == locale.Key;
            }
            public bool MatchesArticleLocaleKey(Article.Localization localization)
            {
                return localization.LocaleCode == locale.Key;
            }
        }

        #endregion
        #region
        private sealed class CategoryListFilter
        {
            public List<int> categoryList;

            /// <summary>
            /// Same pattern as CategoryFilter, but ids are compared as integers, so no string
            /// formatting is involved.
            /// </summary>
            public bool MatchesCategoryList(Article.Category category)
            {
                ViewLanraVexNews.CategoryListFilter.CategoryListClosure closure = new ViewLanraVexNews.CategoryListFilter.CategoryListClosure();
                closure.Owner = this;
                closure.Category = category;
                return Enumerable.Any<int>(this.categoryList, new Func<int, bool>(closure.MatchesId));
            }

            private sealed class CategoryListClosure
            {
                public ViewLanraVexNews.CategoryListFilter Owner;
                public Article.Category Category;

                public bool MatchesId(int id)
                {
                    return id == Category.Id;
                }
            }
        }
        private sealed class CatalogCategoryFilter
        {
            public CatalogCategory category;

            /// <summary>
            /// Matches a candidate on CategoryID equality with the captured catalog category;
            /// MatchesCatalogCategoryId performs the identical test.
            /// </summary>
            public bool MatchesCatalogId(EvriRen.Modules.LanraVexNews.Categories.Category candidate)
            {
                return candidate.CategoryID == category.CategoryID;
            }
            public bool MatchesCatalogCategoryId(EvriRen.Modules.LanraVexNews.Categories.Category candidate)
            {
                return candidate.CategoryID == category.CategoryID;
            }
        }

        #endregion
    }
}

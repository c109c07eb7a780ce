/*
 * Expands an article's custom-field tokens in a template fragment. ArticleTokenReplace first
 * checks for either token form and returns the text unchanged when neither is present, so the
 * database is queried only when a token exists. GetArticleCustomFieldValues loads the group's
 * fields with this article's values in one query. The list token is replaced first, then
 * single-field tokens are replaced left to right. Values arrive HTML-encoded from the loader and
 * are not encoded again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.Common.View;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Replaces an article's custom-field tokens: [CustomFields] (label and value of every field of the article's
    /// custom-field group) and [CustomField:&lt;CustomFieldID&gt;] (one field's value), each optionally prefixed.
    /// </summary>
    public class CFTokenReplacer
    {
        private readonly NewsViewMode viewMode;
        private readonly PortalSettings portalSettings;
        private readonly string localeCode;
        private readonly bool showOnlyFilledItems;
        private readonly string controlPath;

        public CFTokenReplacer(NewsViewMode viewMode, PortalSettings portalSettings, string localeCode, bool showOnlyFilledItems, string controlPath)
        {
            this.viewMode = viewMode;
            this.portalSettings = portalSettings;
            this.localeCode = localeCode;
            this.showOnlyFilledItems = showOnlyFilledItems;
            this.controlPath = controlPath;
        }

        public string ArticleTokenReplace(string html, int articleID, int? cfGroupID, SharingInfo sharingInfo, string tokenPrefix)
        {
            // Null or empty input is returned as is, which also keeps the Contains calls below off
            // a null string.
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }
            string allFieldsToken = "[" + tokenPrefix + "CustomFields]";
            string fieldTokenStart = "[" + tokenPrefix + "CustomField:";
            bool hasAllFields = html.Contains(allFieldsToken);
            bool hasField = html.Contains(fieldTokenStart);
            if (!hasAllFields && !hasField)
            {
                return html;
            }

            // With no group (null, zero or negative) the list is empty, so [CustomFields] becomes
            // "" and every [CustomField:n] token is removed.
            List<CustomFieldValue> values = cfGroupID.HasValue && cfGroupID.Value > 0
                ? GetArticleCustomFieldValues(articleID, cfGroupID.Value)
                : new List<CustomFieldValue>();

            if (hasAllFields)
            {
                StringBuilder list = new StringBuilder();
                foreach (CustomFieldValue value in values)
                {
                    // Fields without a stored value come back as "" because the query keeps them
                    // through its left joins; they are dropped only when showOnlyFilledItems is
                    // set.
                    if (showOnlyFilledItems && string.IsNullOrEmpty(value.Value))
                    {
                        continue;
                    }
                    list.Append("<li class=\"edn_customField edn_customField_" + value.CustomFieldID + "\"><span class=\"edn_customFieldLabel\">"
                        + HttpUtility.HtmlEncode(value.Label) + "</span> <span class=\"edn_customFieldValue\">" + value.Value + "</span></li>");
                }
                // When there are no items, either because no fields exist or all were skipped, the
                // token is replaced with "" instead of an empty ul.
                html = html.Replace(allFieldsToken, list.Length > 0 ? "<ul class=\"edn_customFields\">" + list + "</ul>" : string.Empty);
            }

            int start = html.IndexOf(fieldTokenStart, StringComparison.Ordinal);
            while (start != -1)
            {
                // A token with no closing bracket ends the scan, and it and any later tokens stay
                // in the text.
                int end = html.IndexOf(']', start);
                if (end == -1)
                {
                    break;
                }
                int fieldID;
                string replacement = string.Empty;
                // In "a[CustomField:7]b" start is 1, end is 15 and Substring(14, 1) gives "7". If
                // the text is not a number, or the id is not in the group, the token is still
                // removed.
                if (int.TryParse(html.Substring(start + fieldTokenStart.Length, end - start - fieldTokenStart.Length), out fieldID))
                {
                    CustomFieldValue value = values.Find(v => v.CustomFieldID == fieldID);
                    if (value != null)
                    {
                        replacement = value.Value;
                    }
                }
                html = html.Remove(start, end - start + 1).Insert(start, replacement);
                // Searching resumes after the inserted value, so a value that contains token text
                // is not expanded.
                start = html.IndexOf(fieldTokenStart, start + replacement.Length, StringComparison.Ordinal);
            }
            return html;
        }

        /// <summary>Label and display HTML of each field of the article's custom-field group, in the group's order.</summary>
        private List<CustomFieldValue> GetArticleCustomFieldValues(int articleID, int cfGroupID)
        {
            // The left joins keep every field of the group. COALESCE prefers a choice element's
            // text over the typed value columns, and GROUP_CONCAT joins several values of one
            // field with ", ".
            DataTable table = DataConnection.ExecuteTable(
                "SELECT f.[CustomFieldID], f.[Label], GROUP_CONCAT(COALESCE(e.[Text], v.[Value], v.[NumericValue], v.[DecimalValue], v.[BitValue]), ', ') AS [Value] FROM [LanraVexNews_CustomFields] f " +
                "LEFT JOIN [LanraVexNews_CustomFieldValues] v ON v.[CustomFieldID] = f.[CustomFieldID] AND v.[ArticleID] = @ArticleID LEFT JOIN [LanraVexNews_CustomFieldElements] e ON e.[FieldElementID] = v.[FieldElementID] " +
                "WHERE f.[TemplateGroupID] = @GroupID GROUP BY f.[CustomFieldID], f.[Label], f.[Position] ORDER BY f.[Position], f.[CustomFieldID]",
                "@ArticleID", articleID, "@GroupID", cfGroupID);
            List<CustomFieldValue> values = new List<CustomFieldValue>();
            foreach (DataRow row in table.Rows)
            {
                values.Add(new CustomFieldValue { CustomFieldID = Convert.ToInt32(row["CustomFieldID"]), Label = Convert.ToString(row["Label"]), Value = HttpUtility.HtmlEncode(Convert.ToString(row["Value"])) });
            }
            return values;
        }

        private sealed class CustomFieldValue
        {
            public int CustomFieldID { get; set; }

            public string Label { get; set; }

            public string Value { get; set; }
        }
    }
}

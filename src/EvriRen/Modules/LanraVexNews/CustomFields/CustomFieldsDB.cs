/*
 * Reads and writes custom-field data through DataConnection with parameterized SQL. A template's
 * fields come back as a DataTable whose schema is built in code and filled from
 * LanraVexNews_CustomFields rows, plus two subqueries that find a field's parent field and whether
 * any field depends on it. Every element lookup goes through the private Elements helper, which
 * appends the caller's WHERE condition and sorts the rows. Registration values are rows of
 * LanraVexNews_EventRegistrationValues: the plain Insert methods only insert, while the
 * InsertUpdate methods first delete the field's value for that registration and so replace it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// Custom-field data: template fields (LanraVexNews_CustomFields), list elements (LanraVexNews_CustomFieldElements),
    /// search operators and the values of event registrations (LanraVexNews_EventRegistrationValues).
    /// </summary>
    public static class CustomFieldsDB
    {
        /// <summary>
        /// Options of a search that may filter by custom-field values (ArticlesQuery: SQL selecting article ids).
        /// </summary>
        public class CustomFieldsSearchOptions
        {
            public UserInfo UserInfo { get; set; }

            public int PortalID { get; set; }

            public string ArticlesQuery { get; set; }

            public int ItemsFrom { get; set; }

            public int ItemsTo { get; set; }

            public int NumberOfItemsToList { get; set; }

            public string LocaleCode { get; set; }

            public bool DaylightSavingTime { get; set; }

            public int DNNUserID { get; set; }

            public int DNNGroupID { get; set; }

            public int QueryStringLoadFieldsTemplateID { get; set; }

            public bool IsOrBetweenElements { get; set; }
        }

        /// <summary>The fields of a custom-field template (one row per field or element), localized.</summary>
        public static DataSet GetTemplateCustomFieldsLoc(int templateGroupID, string localeCode)
        {
            // The schema has four int, five bool and twelve string columns; the loop below fills
            // only some of them, so XmlData, TextVal, HelpText and the other value columns stay
            // DBNull.
            DataTable fields = new DataTable();
            foreach (string column in new[] { "CustomFieldID", "ControlTypeID", "ParentCFElementID", "IsElement" })
            {
                fields.Columns.Add(column, typeof(int));
            }
            foreach (string column in new[] { "IsRequired", "SetFocusOnErrorEnabled", "LabelItem", "Triggers", "Triggerd" })
            {
                fields.Columns.Add(column, typeof(bool));
            }
            foreach (string column in new[] { "FieldLabel", "RequiredFieldError", "TriggerdBy", "XmlData", "TextVal", "RichTextVal", "IntegerVal", "DecimalVal", "DateTime", "BoolVal", "Units", "HelpText" })
            {
                fields.Columns.Add(column, typeof(string));
            }
            // Shared tail that joins each element c to its parent element p; the text appended
            // after WHERE decides whether the field is matched on the child side or the parent
            // side.
            const string parents = "FROM [LanraVexNews_CustomFieldElements] c INNER JOIN [LanraVexNews_CustomFieldElements] p ON p.[FieldElementID] = c.[ParentElementID] WHERE ";
            // Parent is the smallest CustomFieldID among the parent elements of this field's
            // elements, so it is NULL when none of them has a parent; Triggers is whether some
            // element elsewhere has one of this field's elements as its parent. Rows follow
            // Position, with ties broken by id.
            foreach (DataRow row in DataConnection.ExecuteTable("SELECT f.*, (SELECT MIN(p.[CustomFieldID]) " + parents + "c.[CustomFieldID] = f.[CustomFieldID]) AS [Parent], "
                + "EXISTS (SELECT 1 " + parents + "p.[CustomFieldID] = f.[CustomFieldID]) AS [Triggers] FROM [LanraVexNews_CustomFields] f WHERE f.[TemplateGroupID] = @TemplateGroupID ORDER BY f.[Position], f.[CustomFieldID]",
                "@TemplateGroupID", templateGroupID).Rows)
            {
                DataRow field = fields.NewRow();
                field["CustomFieldID"] = row["CustomFieldID"];
                field["ControlTypeID"] = row["ControlTypeID"];
                field["FieldLabel"] = row["Label"];
                // The flag columns are read as integers and compared with 0, so both 0/1 values
                // and boolean values become a bool.
                field["IsRequired"] = Convert.ToInt64(row["IsRequired"]) != 0;
                // The message is built from the label, so the label "Email" gives "Email is
                // required.".
                field["RequiredFieldError"] = row["Label"] + " is required.";
                // The chained assignment sets both columns to false.
                field["SetFocusOnErrorEnabled"] = field["LabelItem"] = false;
                field["Triggers"] = Convert.ToInt64(row["Triggers"]) != 0;
                field["Triggerd"] = row["Parent"] != DBNull.Value;
                // Both columns receive the same Parent value, the parent field's CustomFieldID, or
                // DBNull when there is no parent.
                field["TriggerdBy"] = field["ParentCFElementID"] = row["Parent"];
                // IsElement is 1 exactly when Triggerd is true, and 0 otherwise.
                field["IsElement"] = row["Parent"] == DBNull.Value ? 0 : 1;
                fields.Rows.Add(field);
            }
            // The table is the DataSet's only table, so callers find it at Tables[0].
            DataSet data = new DataSet();
            data.Tables.Add(fields);
            return data;
        }

        /// <summary>
        /// All elements of one field, in display order.
        /// </summary>
        public static List<CFMultiElementInfo> GetMultiControlsElementsLoc(int customFieldID, string localeCode)
        {
            return Elements("c.[CustomFieldID] = @CustomFieldID", "@CustomFieldID", customFieldID);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValue(int articleID, int customFieldID, string localeCode)
        {
            return Elements("c.[CustomFieldID] = @CustomFieldID", "@CustomFieldID", customFieldID);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValues(int articleID, int customFieldID, string localeCode)
        {
            return Elements("c.[CustomFieldID] = @CustomFieldID", "@CustomFieldID", customFieldID);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(int articleID, int customFieldID, string localeCode, int parentElementID)
        {
            // Only the elements whose parent element is parentElementID.
            return Elements("c.[CustomFieldID] = @CustomFieldID AND c.[ParentElementID] = @Parent", "@CustomFieldID", customFieldID, "@Parent", parentElementID);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(int articleID, int customFieldID, string localeCode, string parentElementIDs)
        {
            // parentElementIDs is a comma-separated list. Putting commas around both sides makes
            // instr match whole ids only: "3,12" becomes ",3,12,", which contains ",12," for a
            // parent of 12 but not ",2," for a parent of 2.
            return Elements("c.[CustomFieldID] = @CustomFieldID AND instr(',' || @Parents || ',', ',' || c.[ParentElementID] || ',') > 0", "@CustomFieldID", customFieldID, "@Parents", parentElementIDs);
        }

        /// <summary>The child fields' elements of the selected element(s) of a parent choice field.</summary>
        public static List<CFMultiElementInfo> GetMultiControlsElementsByParent(int parentCustomFieldID, int selectedElementID, int customFieldTypeID, int templateGroupID, string selectedElementIDs, string localeCode)
        {
            // Returns the elements of any field whose parent element belongs to the parent field
            // and is either selectedElementID or in the comma list. A null list is turned into an
            // empty string, so then only the single id can match.
            return Elements("c.[ParentElementID] IN (SELECT [FieldElementID] FROM [LanraVexNews_CustomFieldElements] WHERE [CustomFieldID] = @Parent AND ([FieldElementID] = @Selected OR instr(',' || @SelectedIDs || ',', ',' || [FieldElementID] || ',') > 0))",
                "@Parent", parentCustomFieldID, "@Selected", selectedElementID, "@SelectedIDs", selectedElementIDs ?? string.Empty);
        }

        /// <summary>1 = AND between the selected elements of a field template, otherwise OR.</summary>
        public static int GetSearchLogicalOperator(int fieldTemplateID)
        {
            // The value is looked up on the LanraVexNews_CustomFields row whose CustomFieldID
            // equals the given id.
            return Convert.ToInt32(DataConnection.ExecuteScalar("SELECT [SearchLogicalOperator] FROM [LanraVexNews_CustomFields] WHERE [CustomFieldID] = @CustomFieldID", "@CustomFieldID", fieldTemplateID));
        }

        public static string GetEventRegistrationCustomFieldTextValue(int customFieldID, int eventRegistrationID)
        {
            return Convert.ToString(DataConnection.ExecuteScalar("SELECT [Value] FROM [LanraVexNews_EventRegistrationValues] WHERE [CustomFieldID] = @CustomFieldID AND [EventRegistrationID] = @EventRegistrationID",
                "@CustomFieldID", customFieldID, "@EventRegistrationID", eventRegistrationID));
        }

        public static void InsertEventRegistrationCustomFieldText(int customFieldID, int eventRegistrationID, string value)
        {
            // Text and rich text are stored in the same way, in the Value column.
            InsertValue(customFieldID, eventRegistrationID, null, value, null);
        }

        public static void InsertEventRegistrationCustomFieldRText(int customFieldID, int eventRegistrationID, string value)
        {
            InsertValue(customFieldID, eventRegistrationID, null, value, null);
        }

        public static void InsertEventRegistrationCustomFieldInt(int customFieldID, int eventRegistrationID, int value)
        {
            // Numbers are stored as invariant-culture text, so 1.5m is written as "1.5" whatever
            // the current culture is.
            InsertValue(customFieldID, eventRegistrationID, null, value.ToString(CultureInfo.InvariantCulture), null);
        }

        public static void InsertEventRegistrationCustomFieldDecimal(int customFieldID, int eventRegistrationID, decimal value)
        {
            InsertValue(customFieldID, eventRegistrationID, null, value.ToString(CultureInfo.InvariantCulture), null);
        }

        public static void InsertEventRegistrationCustomFieldBit(int customFieldID, int eventRegistrationID, bool value)
        {
            // Booleans are stored as "1" or "0".
            InsertValue(customFieldID, eventRegistrationID, null, (value ? "1" : "0"), null);
        }

        public static void InsertEventRegistrationCustomFieldDdlSelectedVal(int fieldElementID, int customFieldID, int eventRegistrationID)
        {
            // Only a positive element id is stored, so the "nothing chosen" value -1
            // (CFConstants.CustomFieldsDefaultValue) or 0 writes no row.
            if (fieldElementID > 0)
            {
                InsertValue(customFieldID, eventRegistrationID, fieldElementID, null, null);
            }
        }

        public static void InsertUpdateDeleteEventRegistrationCustomFieldDateTime(int customFieldID, int eventRegistrationID, DateTime? value)
        {
            // Deleting first means a new date replaces any earlier value, and a null date only
            // clears it.
            DeleteValue(customFieldID, eventRegistrationID);
            if (value.HasValue)
            {
                InsertValue(customFieldID, eventRegistrationID, null, null, value);
            }
        }

        public static void InsertUpdateEventRegistrationCustomFieldText(int customFieldID, int eventRegistrationID, string value)
        {
            // As with the date, any earlier value of this field for the registration is removed
            // before the new text is inserted.
            DeleteValue(customFieldID, eventRegistrationID);
            InsertValue(customFieldID, eventRegistrationID, null, value, null);
        }

        /// <summary>
        /// The condition is joined into the SQL text, so callers pass only fixed SQL and send their
        /// values as name/value pairs in parameters.
        /// </summary>
        private static List<CFMultiElementInfo> Elements(string condition, params object[] parameters)
        {
            List<CFMultiElementInfo> elements = new List<CFMultiElementInfo>();
            // Rows are ordered by field, then Position, then element id, which gives a stable
            // display order when positions are equal.
            foreach (DataRow row in DataConnection.ExecuteTable("SELECT c.[CustomFieldID], c.[FieldElementID], c.[Text] FROM [LanraVexNews_CustomFieldElements] c WHERE " + condition + " ORDER BY c.[CustomFieldID], c.[Position], c.[FieldElementID]", parameters).Rows)
            {
                elements.Add(new CFMultiElementInfo { CustomFieldID = Convert.ToInt32(row["CustomFieldID"]), FieldElementID = Convert.ToInt32(row["FieldElementID"]), Text = Convert.ToString(row["Text"]) });
            }
            return elements;
        }

        private static void InsertValue(int customFieldID, int eventRegistrationID, int? fieldElementID, string value, DateTime? dateValue)
        {
            // Each row holds the element id for choice fields, the Value text or the DateValue
            // date, depending on which insert method called this.
            DataConnection.ExecuteNonQuery("INSERT INTO [LanraVexNews_EventRegistrationValues] ([EventRegistrationID], [CustomFieldID], [FieldElementID], [Value], [DateValue]) VALUES (@EventRegistrationID, @CustomFieldID, @FieldElementID, @Value, @DateValue)",
                "@EventRegistrationID", eventRegistrationID, "@CustomFieldID", customFieldID, "@FieldElementID", fieldElementID, "@Value", value, "@DateValue", dateValue);
        }

        private static void DeleteValue(int customFieldID, int eventRegistrationID)
        {
            // Removes every stored row of this field for the registration, including several
            // element rows of a multi-choice field.
            DataConnection.ExecuteNonQuery("DELETE FROM [LanraVexNews_EventRegistrationValues] WHERE [EventRegistrationID] = @EventRegistrationID AND [CustomFieldID] = @CustomFieldID",
                "@EventRegistrationID", eventRegistrationID, "@CustomFieldID", customFieldID);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// Custom-field data: template fields, list elements, search operators and the values of event registrations.
    /// </summary>
    public static class CustomFieldsDB
    {
        private const string RegistrationJob = "Event registration form (tickets, custom fields)";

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
            throw new NotImplementedException(RegistrationJob);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLoc(int customFieldID, string localeCode)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValue(int articleID, int customFieldID, string localeCode)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValues(int articleID, int customFieldID, string localeCode)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(int articleID, int customFieldID, string localeCode, int parentElementID)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(int articleID, int customFieldID, string localeCode, string parentElementIDs)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        /// <summary>The child fields' elements of the selected element(s) of a parent choice field.</summary>
        public static List<CFMultiElementInfo> GetMultiControlsElementsByParent(int parentCustomFieldID, int selectedElementID, int customFieldTypeID, int templateGroupID, string selectedElementIDs, string localeCode)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        /// <summary>1 = AND between the selected elements of a field template, otherwise OR.</summary>
        public static int GetSearchLogicalOperator(int fieldTemplateID)
        {
            return Convert.ToInt32(DataConnection.ExecuteScalar("SELECT [SearchLogicalOperator] FROM [LanraVexNews_CustomFields] WHERE [CustomFieldID] = @CustomFieldID", "@CustomFieldID", fieldTemplateID));
        }

        public static string GetEventRegistrationCustomFieldTextValue(int customFieldID, int eventRegistrationID)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldText(int customFieldID, int eventRegistrationID, string value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldRText(int customFieldID, int eventRegistrationID, string value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldInt(int customFieldID, int eventRegistrationID, int value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldDecimal(int customFieldID, int eventRegistrationID, decimal value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldBit(int customFieldID, int eventRegistrationID, bool value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertEventRegistrationCustomFieldDdlSelectedVal(int fieldElementID, int customFieldID, int eventRegistrationID)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertUpdateDeleteEventRegistrationCustomFieldDateTime(int customFieldID, int eventRegistrationID, DateTime? value)
        {
            throw new NotImplementedException(RegistrationJob);
        }

        public static void InsertUpdateEventRegistrationCustomFieldText(int customFieldID, int eventRegistrationID, string value)
        {
            throw new NotImplementedException(RegistrationJob);
        }
    }
}

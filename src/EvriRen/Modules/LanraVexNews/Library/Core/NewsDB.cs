namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Column names of the module's tables.
    /// </summary>
    public static class NewsDB
    {
        /// <summary>Columns of a custom-field template's field rows (CustomFieldsDB.GetTemplateCustomFieldsLoc).</summary>
        public static class tblFields
        {
            public const string FIELD_ID = "CustomFieldID";

            /// <summary>The field's CFControlType.</summary>
            public const string FIELD_TYPE = "ControlTypeID";

            public const string isMANDATORY = "IsRequired";

            /// <summary>The field's options as XML (e.g. &lt;enableTime&gt; of a date field).</summary>
            public const string JSON_DATA = "XmlData";
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.Library.Support
{
    /// <summary>
    /// Column names of the module's data.
    /// </summary>
    public static class DatabaseSchema
    {
        /// <summary>Columns of a custom-field template's field rows.</summary>
        public static class ArticleTemplateFields
        {
            public const string FIELD_NAME_FieldID = "CustomFieldID";
        }
    }
}

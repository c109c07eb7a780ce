namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// One element (choice) of a list-type custom field.
    /// </summary>
    public class CFMultiElementInfo
    {
        public int CustomFieldID { get; set; }

        public int FieldElementID { get; set; }

        public string Text { get; set; }
    }
}

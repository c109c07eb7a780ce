namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// A child choice field filled because a parent choice field changed.
    /// </summary>
    public class CFLastTriggerdByList
    {
        public int TriggerdByCustomFieldID { get; set; }

        public int TriggerdBySelectedValue { get; set; }

        public string TriggerdBySelectedValues { get; set; }

        public int TriggeredCustomFieldID { get; set; }

        public int CustomFieldTypeID { get; set; }
    }
}

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// Names and values shared by the custom-field controls of the registration form.
    /// </summary>
    public static class CFConstants
    {
        /// <summary>Column of the field id in the template's custom-field rows.</summary>
        public const string CustomFieldIDColumn = "CustomFieldID";

        /// <summary>Joins the selected element ids of a check box list.</summary>
        public const string CustomFieldsCheckBoxListIDSeparator = ",";

        /// <summary>Value of the "nothing chosen" item of a drop-down list.</summary>
        public const string CustomFieldsDefaultValue = "-1";

        /// <summary>Text of the "nothing chosen" item added when a list has none.</summary>
        public const string DefaultNoneValue = "None";

        /// <summary>Control types of the choice fields that can trigger child fields (ControlTypeID values).</summary>
        public enum CustomFieldsChoiceElementEnum
        {
            DropDownList = 20,
            CheckBoxList = 23
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Control type of a custom field (the ControlTypeID of its row). Most kinds have two names, both in use;
    /// names of the same kind share a value.
    /// </summary>
    public enum CFControlType
    {
        /// <summary>
        /// The numbers are the stored ControlTypeID, so existing values must not change. Names
        /// share values, so ToString may give either name. Compare values, not names.
        /// </summary>
        SingleLine = 1,
        TEXTBOX_SL = 1,

        Editor = 2,
        TEXTAREA_RICHTEXT = 2,

        Number = 3,
        TEXTAREA_TEXTBOX = 3,

        Decimal = 4,
        TEXTAREA_TEXTBOX_D = 4,

        Currency = 5,
        TEXTAREA_TEXTBOX_CURRENCY = 5,

        /// <summary>Colour value in a text box.</summary>
        TEXTAREA_TEXTBOX_C = 6,

        /// <summary>Multi-line plain text.</summary>
        TextArea = 7,

        Email = 8,
        LABEL_VAL_EMAIL = 8,

        URL = 9,
        TEXT_VAL_URL = 9,

        PhoneNumber = 10,
        LABEL_VAL_TEL = 10,

        Date = 11,
        LABEL_VAL_DATE = 11,

        CheckBox = 12,
        LABEL_VAL_CHECKBOX = 12,

        DropDownList = 20,
        DROPDOWNLIST = 20,

        RadioButtonList = 21,
        RADIOBUTTONLIST = 21,

        ListBox = 22,
        MULTIDROPDOWN = 22,

        CheckBoxList = 23,
        CHECKBOXLIST = 23,

        File = 24,
        FILE_UPLOAD = 24
    }
}

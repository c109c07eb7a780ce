using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews
{
    internal static partial class StringTable
    {
        internal static partial class StringLookup
        {
            // Strings of the custom-field (event registration) form.
            private static readonly Dictionary<int, string> formStrings = new Dictionary<int, string>
            {
                { 692, "dnnFormItem cfRow" },
                { 730, "~/controls/labelControl.ascx" },
                { 790, "_" },
                { 796, "CustomFieldID" },
                { 826, "_lblField" },
                { 848, "ControlTypeID" },
                { 878, "XmlData" }, // XML options column
                { 896, "multiLineTextBox" }, // option: multi-line text box
                { 932, "_txtField" },
                { 954, "TextVal" }, // text value column
                { 972, "cfSingleLine" },
                { 1000, "IsRequired" },
                { 1024, "_rfvTextField" },
                { 1054, "cfErrorNotice" }, // CSS class
                { 1084, "RequiredFieldError" }, // error message column
                { 1124, "SetFocusOnErrorEnabled" }, // validator focus column
                { 1172, "vgEventRegistration" },
                { 1214, "_htmlField" },
                { 1238, "RichTextVal" }, // rich text value column
                { 1264, "cfRichText" },
                { 1288, "IntegerVal" }, // integer value column
                { 1312, "cfIntegerNumber" },
                { 1346, "_cvTypeCheck" },
                { 1374, "IntegerValidator.ErrorMessage" },
                { 1436, "cfDecimalNumber" },
                { 1470, "DecimalVal" }, // decimal value column
                { 1494, "DecimalValidator.ErrorMessage" },
                { 1556, "cfCurrencyNumber" },
                { 1592, "Units" }, // currency text shown after the box
                { 1606, " " },
                { 1612, "_rfvField" },
                { 1634, "CurrencyValidator.ErrorMessage" },
                { 1698, "_revEmailField" },
                { 1730, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" },
                { 1822, "EmailIsNotValid.Text" },
                { 1866, "_revUrlField" },
                { 1894, @"^(https?|ftp)://(([a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?\.)+[a-zA-Z]{2,63}|localhost|([0-9]{1,3}\.){3}[0-9]{1,3})(:[0-9]{1,5})?(/[a-zA-Z0-9._~%!$&'()*+,;=:@-]*)*(\?[a-zA-Z0-9._~%!$&'()*+,;=:@/?-]*)?(#[a-zA-Z0-9._~%!$&'()*+,;=:@/?-]*)?$" }, // URL validation expression
                { 2368, "UrlIsNotValid.Text" },
                { 2408, "_txtDatePicker" },
                { 2440, "DateTime" }, // date value column
                { 2460, "cfDatePickerTextBox" },
                { 2502, "min-width" },
                { 2524, "auto" },
                { 2536, "width" },
                { 2550, "90px" },
                { 2562, "_rfvDatePicker" },
                { 2594, "showTime" }, // option: show a time picker
                { 2614, "_txtTimePicker" },
                { 2646, "title" },
                { 2660, "Time" },
                { 2672, "aria-label" },
                { 2696, "50px" },
                { 2708, "margin-left" },
                { 2734, "5px" },
                { 2744, ":0" },
                { 2752, ":" },
                { 2758, "_revTimePickerVal" },
                { 2796, "^([0-1]?[0-9]|2[0-3]):[0-5][0-9]$" },
                { 2866, "hh:mm" },
                { 2880, "_cbField" },
                { 2900, "BoolVal" }, // boolean value column
                { 2918, "_ddlField" },
                { 2940, "LabelItem" }, // label as first list item
                { 2962, "SelectValue.Text" },
                { 2998, "FieldLabel" },
                { 3022, "-1" },
                { 3030, "Triggers" }, // field triggers others
                { 3050, "CustomFieldID <> " },
                { 3088, " AND (Triggerd = True AND TriggerdBy LIKE '%" }, // rows triggered by this field
                { 3180, "%')" },
                { 3190, "False" },
                { 3204, "Triggerd" }, // field is triggered
                { 3224, "TriggerdBy" }, // comma list of triggering field ids
                { 3248, "," },
                { 3254, "CustomFieldID = " },
                { 3290, " OR " },
                { 3302, "onchange" },
                { 3322, "lanraVexnewsVar.ddlCFChanged(this," },
                { 3394, ");" },
                { 3402, "_pv" },
                { 3412, "|" },
                { 3418, ";" },
                { 3424, "_rblField" },
                { 3446, "No items are available" },
                { 3494, "_lstField" },
                { 3516, "_cblField" },
                { 3538, "&nbsp;" },
                { 3554, "&thinsp;" },
                { 3574, "style" },
                { 3588, "padding:0 10px" },
                { 3620, "lanraVexnewsVar.cblCFChanged(this," },
                { 3692, "_cf_" },
                { 3704, "_chevrDiv_" },
                { 3728, "div" },
                { 3738, "display" },
                { 3756, "none" },
                { 3768, "There are no items to show." },
                { 3826, "_pnlFU" },
                { 3842, "_fuField" },
                { 3862, "_pnlChosen" },
                { 3886, "_clear" },
                { 3902, "Clear" },
                { 3916, "_btnAdd" },
                { 3934, "Attach" },
                { 3950, "_btnDel" },
                { 3968, "Delete" },
                { 3984, "HelpText" }
            };
        }
    }
}

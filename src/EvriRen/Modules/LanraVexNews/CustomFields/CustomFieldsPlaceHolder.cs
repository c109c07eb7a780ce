using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>
    /// The registration form's custom-field place holder. BuildCustomFields names its controls "[template]_[field][suffix]";
    /// SaveCustomFieldValues looks them up as "[template]_CfId[field][its suffix]" and the cascading-list handlers as
    /// "[template]_[field]_ddl|_cbl": FindControl answers those names with the control BuildCustomFields made.
    /// </summary>
    public class CustomFieldsPlaceHolder : PlaceHolder
    {
        private static readonly Regex OtherName = new Regex(@"^(\d+)_(?:CfId)?(\d+)(_[A-Za-z]+)$");

        private static readonly Dictionary<string, string> Suffixes = new Dictionary<string, string>
        {
            { "_tbTextLine", "_txtField" }, { "_txtRichTextArea", "_htmlField" }, { "_tbDatePicker", "_txtDatePicker" },
            { "_tbTimePicker", "_txtTimePicker" }, { "_ckboxVal", "_cbField" }, { "_dllDropdown", "_ddlField" }, { "_ddl", "_ddlField" },
            { "_rbtnlRadioButton", "_rblField" }, { "_dllMultiDropdown", "_lstField" }, { "_cblCheckBoxes", "_cblField" },
            { "_cbl", "_cblField" }, { "_fuFileUploader", "_fuField" }
        };

        public override Control FindControl(string id)
        {
            Match name = OtherName.Match(id);
            string suffix;
            if (name.Success && Suffixes.TryGetValue(name.Groups[3].Value, out suffix))
            {
                id = name.Groups[1].Value + "_" + name.Groups[2].Value + suffix;
            }
            return base.FindControl(id);
        }
    }
}

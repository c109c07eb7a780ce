// Stand-in for DNN's DotNetNuke.UI.UserControls.LabelControl (~/controls/labelControl.ascx): a field label with help text.
using System.Web;
using System.Web.UI;

namespace DotNetNuke.UI.UserControls
{
    public class LabelControl : UserControl
    {
        // ID of the control the label is for (looked up next to the label).
        public string ControlName { get; set; }

        public string HelpText { get; set; }

        public string Text { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            Control target = string.IsNullOrEmpty(ControlName) || Parent == null ? null : Parent.FindControl(ControlName);
            writer.Write("<div class=\"dnnLabel\" id=\"" + ClientID + "\">");
            writer.Write("<label" + (target != null ? " for=\"" + target.ClientID + "\"" : string.Empty) + "><span>" + Text + "</span></label>");
            if (!string.IsNullOrEmpty(HelpText))
            {
                writer.Write("<div class=\"dnnTooltip\"><div class=\"dnnFormHelpContent\"><span>" + HelpText + "</span></div></div>");
            }
            writer.Write("</div>");
        }
    }
}

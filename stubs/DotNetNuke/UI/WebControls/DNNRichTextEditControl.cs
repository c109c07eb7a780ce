// Stand-in for DNN's DotNetNuke.UI.WebControls.DNNRichTextEditControl: DNN shows its HTML editor here; the stand-in a plain textarea.
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DotNetNuke.UI.WebControls
{
    public class DNNRichTextEditControl : WebControl, IPostBackDataHandler
    {
        // The HTML text; set from the posted form on postback.
        public object Value { get; set; }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Value = postCollection[postDataKey];
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea id=\"" + ClientID + "\" name=\"" + UniqueID + "\"" +
                (string.IsNullOrEmpty(CssClass) ? string.Empty : " class=\"" + HttpUtility.HtmlAttributeEncode(CssClass) + "\"") + " rows=\"10\" cols=\"60\">" +
                HttpUtility.HtmlEncode(Value == null ? string.Empty : Value.ToString()) + "</textarea>");
        }
    }
}

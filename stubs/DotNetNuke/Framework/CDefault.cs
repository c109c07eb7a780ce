// Stand-in for DNN's DotNetNuke.Framework.CDefault: base class of the page that hosts modules.
using System.Web.UI;

namespace DotNetNuke.Framework
{
    public class CDefault : Page
    {
        // The page title; written into the <title> when the page renders.
        public new string Title = string.Empty;

        // Scrolls the browser to the control once the page has loaded.
        public void ScrollToControl(Control objControl)
        {
            ClientScript.RegisterStartupScript(typeof(CDefault), "ScrollToControl",
                "var scrollTarget = document.getElementById('" + objControl.ClientID + "'); if (scrollTarget) { scrollTarget.scrollIntoView(); }", true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Header != null)
            {
                Header.Title = Title;
            }
            base.Render(writer);
        }
    }
}

using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvriRen.Modules.LanraVexNews
{
    public static class ControlMethods
    {
        /// <summary>
        /// The control that caused the postback: the one named in __EVENTTARGET, else the button whose name is among
        /// the posted fields (buttons post no event target); null when the request is no postback of a control.
        /// </summary>
        public static Control GetPostBackControl(Page page)
        {
            string eventTarget = page.Request.Params["__EVENTTARGET"];
            if (!string.IsNullOrEmpty(eventTarget))
            {
                return page.FindControl(eventTarget);
            }
            foreach (string key in page.Request.Form.AllKeys)
            {
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }
                // an image button posts its name with ".x" and ".y"
                string name = key.EndsWith(".x") || key.EndsWith(".y") ? key.Substring(0, key.Length - 2) : key;
                Control control = page.FindControl(name);
                if (control is Button || control is ImageButton)
                {
                    return control;
                }
            }
            return null;
        }
    }
}

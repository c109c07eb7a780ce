// Stand-in for DNN's sign-out (Logoff.aspx): removes the forms-authentication cookie and goes back to returnurl or the home page.
using System;
using System.Web.Security;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Framework
{
    public class LogoffPage : CDefault
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FormsAuthentication.SignOut();
            string returnUrl = Request.QueryString["returnurl"];
            if (string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") || returnUrl.StartsWith("//") || returnUrl.StartsWith("/\\"))
            {
                returnUrl = Globals.NavigateURL(PortalSettings.Current.ActiveTab.TabID);
            }
            Response.Redirect(returnUrl, false);
        }
    }
}

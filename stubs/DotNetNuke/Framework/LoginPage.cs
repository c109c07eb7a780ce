// Stand-in for DNN's sign-in (Login.aspx): checks username and password, sets the forms-authentication cookie and goes back to returnurl.
using System;
using System.Web.Security;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Framework
{
    public class LoginPage : CDefault
    {
        protected TextBox txtUsername;
        protected TextBox txtPassword;
        protected Button cmdLogin;
        protected Label lblMessage;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Title = PortalSettings.Current.PortalName + " > Login";
            cmdLogin.Click += CmdLogin_Click;
        }

        private void CmdLogin_Click(object sender, EventArgs e)
        {
            UserInfo user = UserController.ValidateUser(PortalSettings.Current.PortalId, txtUsername.Text.Trim(), txtPassword.Text);
            if (user == null)
            {
                lblMessage.Text = "Login failed. Please check the username and password.";
                return;
            }
            // The cookie here is always a session cookie, while DNN's sign-in offers a Remember
            // Login box that makes it persistent.
            FormsAuthentication.SetAuthCookie(user.Username, false);
            Response.Redirect(ReturnUrl(), false);
        }

        // The local page of "returnurl", else the home page.
        private string ReturnUrl()
        {
            string returnUrl = Request.QueryString["returnurl"];
            if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/") && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            {
                return returnUrl;
            }
            return Globals.NavigateURL(PortalSettings.Current.ActiveTab.TabID);
        }
    }
}

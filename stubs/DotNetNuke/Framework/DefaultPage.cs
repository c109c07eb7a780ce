// Stand-in for DNN's DotNetNuke.Framework.DefaultPage (Default.aspx): shows the tab of the request with its modules, each in a container.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;

namespace DotNetNuke.Framework
{
    public class DefaultPage : CDefault
    {
        protected PlaceHolder SkinPlaceHolder;

        private readonly List<KeyValuePair<Literal, ModuleInfo>> moduleTitles = new List<KeyValuePair<Literal, ModuleInfo>>();

        protected override void OnInit(System.EventArgs e)
        {
            PortalSettings portalSettings = PortalSettings.Current;
            if (portalSettings.ActiveTab == null)
            {
                Response.Clear();
                Response.StatusCode = 404;
                Response.Write("Page not found");
                Response.End();
            }
            Thread.CurrentThread.CurrentCulture = Localization.GetPageLocale(portalSettings);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            Title = string.IsNullOrEmpty(portalSettings.ActiveTab.Title)
                ? portalSettings.PortalName + " > " + portalSettings.ActiveTab.TabName
                : portalSettings.ActiveTab.Title;

            // jQuery, which DNN puts on every page.
            HtmlGenericControl jQuery = new HtmlGenericControl("script");
            jQuery.Attributes["type"] = "text/javascript";
            jQuery.Attributes["src"] = ResolveUrl("~/Resources/Libraries/jQuery/jquery.js");
            Header.Controls.Add(jQuery);

            // The skin ("dnn") with the user's sign-in/sign-out link and the content pane; module controls get client ids like dnn_ctr<ModuleID>_<ControlName>_...
            UserControl skin = new UserControl();
            // DNN loads the portal's skin from its .ascx file; this stub builds one fixed skin in
            // code instead.
            skin.ID = "dnn";
            SkinPlaceHolder.Controls.Add(skin);
            skin.Controls.Add(new LiteralControl(UserLinks()));
            HtmlGenericControl pane = new HtmlGenericControl("div");
            pane.ID = "ContentPane";
            pane.Attributes["class"] = "ContentPane";
            skin.Controls.Add(pane);

            // Every module of the tab goes into the one ContentPane here, whereas DNN places each
            // module in the skin pane named by its PaneName.
            foreach (ModuleInfo module in new ModuleController().GetTabModules(portalSettings.ActiveTab.TabID).Values)
            {
                pane.Controls.Add(CreateContainer(module));
            }
            base.OnInit(e);
        }

        // The signed-in user's name with a logout link, or a login link.
        private string UserLinks()
        {
            string returnUrl = HttpUtility.UrlEncode(Request.RawUrl);
            if (Request.IsAuthenticated)
            {
                return "<div class=\"dnnUserLinks\"><span class=\"dnnUser\">" + HttpUtility.HtmlEncode(UserController.GetCurrentUserInfo().DisplayName) +
                    "</span> <a class=\"dnnLogoff\" href=\"" + Globals.ApplicationPath + "/Logoff.aspx?returnurl=" + returnUrl + "\">Logout</a></div>";
            }
            return "<div class=\"dnnUserLinks\"><a class=\"dnnLogin\" href=\"" + Globals.LoginURL(returnUrl, false) + "\">Login</a></div>";
        }

        // DNN's container around a module: an anchor, the title, then the module control loaded from its .ascx.
        private Control CreateContainer(ModuleInfo module)
        {
            // DNN loads a container .ascx for each module; here the container's markup is written
            // in code.
            UserControl container = new UserControl();
            container.ID = "ctr" + module.ModuleID;
            container.Controls.Add(new LiteralControl("<div class=\"DnnModule DnnModule-" + module.ModuleID + "\"><a name=\"" + module.ModuleID + "\"></a><div class=\"DNNContainer\"><h2 class=\"Head\">"));
            Literal title = new Literal();
            container.Controls.Add(title);
            moduleTitles.Add(new KeyValuePair<Literal, ModuleInfo>(title, module));
            container.Controls.Add(new LiteralControl("</h2><div class=\"DNNModuleContent\">"));

            PortalModuleBase moduleControl = (PortalModuleBase)LoadControl("~/" + module.ControlSrc);
            moduleControl.ID = Path.GetFileNameWithoutExtension(module.ControlSrc);
            moduleControl.ModuleConfiguration = module;
            container.Controls.Add(moduleControl);

            container.Controls.Add(new LiteralControl("</div></div></div>"));
            return container;
        }

        // Module titles are written last, as modules may change them while they run.
        protected override void Render(HtmlTextWriter writer)
        {
            foreach (KeyValuePair<Literal, ModuleInfo> moduleTitle in moduleTitles)
            {
                moduleTitle.Key.Text = moduleTitle.Value.ModuleTitle;
            }
            base.Render(writer);
        }
    }
}

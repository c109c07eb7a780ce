// Stand-in for DNN's DotNetNuke.Entities.Modules.PortalModuleBase: base class of a module's controls; the host sets ModuleConfiguration after LoadControl.
using System.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Entities.Modules
{
    public class PortalModuleBase : UserControl
    {
        private ModuleInstanceContext moduleContext;

        public ModuleInstanceContext ModuleContext
        {
            get
            {
                if (moduleContext == null)
                {
                    moduleContext = new ModuleInstanceContext();
                }
                return moduleContext;
            }
        }

        public ModuleInfo ModuleConfiguration
        {
            get { return ModuleContext.Configuration; }
            set { ModuleContext.Configuration = value; }
        }

        public int ModuleId
        {
            get { return ModuleConfiguration != null ? ModuleConfiguration.ModuleID : -1; }
        }

        public int TabId
        {
            get { return ModuleConfiguration != null ? ModuleConfiguration.TabID : -1; }
        }

        public int PortalId
        {
            get { return PortalSettings.PortalId; }
        }

        public PortalSettings PortalSettings
        {
            get { return PortalSettings.Current; }
        }

        public UserInfo UserInfo
        {
            get { return UserController.GetCurrentUserInfo(); }
        }

        // -1 when nobody is signed in.
        public int UserId
        {
            get { return UserInfo.UserID; }
        }

        // Edit rights on the module: super users and the portal's administrators.
        public bool IsEditable
        {
            get { return UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName); }
        }

        // Folder of the control with a trailing slash, e.g. "/DesktopModules/LanraVexNews/".
        public string ControlPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        // ControlPath + "App_LocalResources/" + ID; the host sets ID to the control's file name without extension, so
        // e.g. "/DesktopModules/LanraVexNews/App_LocalResources/ViewLanraVexNews" (Localization.GetString adds ".ascx.resx").
        public string LocalResourceFile
        {
            get { return ControlPath + "App_LocalResources/" + ID; }
        }
    }
}

// Stand-in for DNN's DotNetNuke.Entities.Modules.ModuleController: the modules on a tab, from the Modules table.
using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Data;

namespace DotNetNuke.Entities.Modules
{
    public class ModuleController
    {
        // Keyed by ModuleID, in the order the modules sit on the page.
        public Dictionary<int, ModuleInfo> GetTabModules(int tabId)
        {
            Dictionary<int, ModuleInfo> modules = new Dictionary<int, ModuleInfo>();
            DataTable table = DataProvider.Query("SELECT * FROM [Modules] WHERE [TabID] = @p0 ORDER BY [ModuleOrder], [ModuleID]", tabId);
            foreach (DataRow row in table.Rows)
            {
                ModuleInfo module = new ModuleInfo();
                module.ModuleID = Convert.ToInt32(row["ModuleID"]);
                module.TabID = Convert.ToInt32(row["TabID"]);
                module.PortalID = Convert.ToInt32(row["PortalID"]);
                module.ModuleTitle = row["ModuleTitle"].ToString();
                module.Content = module.ModuleTitle;
                module.ControlSrc = row["ControlSrc"].ToString();
                modules.Add(module.ModuleID, module);
            }
            return modules;
        }
    }
}

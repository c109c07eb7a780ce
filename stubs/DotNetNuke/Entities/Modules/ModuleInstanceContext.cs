// Stand-in for DNN's DotNetNuke.Entities.Modules.ModuleInstanceContext: the context of one module control, holding its configuration.
namespace DotNetNuke.Entities.Modules
{
    public class ModuleInstanceContext
    {
        public ModuleInfo Configuration { get; set; }
    }
}

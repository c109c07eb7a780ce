namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class SecuritySettings
    {
        /// <summary>Whose permissions a query checks.</summary>
        public enum PermissionSources
        {
            ModuleLevelPermissions
        }
    }
}

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Names of the database objects the module's raw SQL uses.</summary>
    public static class EDNNewsConnectionManager
    {
        /// <summary>
        /// Database owner and object qualifier that callers put before "_LanraVexNews_..." inside [brackets]. The SQLite
        /// database has neither, so it is empty: "[" + "" + "_LanraVexNews_vw_Custom_Fields_Select_Data]" names the
        /// view _LanraVexNews_vw_Custom_Fields_Select_Data.
        /// </summary>
        public static string GetOwnerAndQualifier()
        {
            return string.Empty;
        }
    }
}

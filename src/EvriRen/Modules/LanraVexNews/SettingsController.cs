using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>
    /// Reads the module's settings (per module) and the portal's settings (per portal). Both are stored as
    /// name/value rows (LanraVexNews_ModuleSettings, LanraVexNews_PortalSettings) whose names are the names of the
    /// settings' properties; a setting without a row keeps the default its property starts with.
    /// </summary>
    public partial class SettingsController
    {
        public NewsPortalSettings GetPortalSettings(int portalId)
        {
            NewsPortalSettings settings = new NewsPortalSettings();
            Apply(settings, DataConnection.ExecuteTable("SELECT [SettingName], [SettingValue] FROM [LanraVexNews_PortalSettings] WHERE [PortalID] = @PortalID", "@PortalID", portalId));
            return settings;
        }

        public NewsSettings GetModuleSettings(NewsPortalSettings portalSettings, int moduleId)
        {
            NewsSettings settings = new NewsSettings();
            settings.ModuleID = moduleId;
            ApplyModuleSettings(settings, moduleId);
            return settings;
        }

        /// <summary>Sets the properties of settings (module, search or gallery settings) that the module's rows name.</summary>
        internal static void ApplyModuleSettings(object settings, int moduleId)
        {
            Apply(settings, DataConnection.ExecuteTable("SELECT [SettingName], [SettingValue] FROM [LanraVexNews_ModuleSettings] WHERE [ModuleID] = @ModuleID", "@ModuleID", moduleId));
        }

        private static void Apply(object settings, DataTable rows)
        {
            foreach (DataRow row in rows.Rows)
            {
                PropertyInfo property = settings.GetType().GetProperty(Convert.ToString(row["SettingName"]), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || property.GetSetMethod() == null || row["SettingValue"] == DBNull.Value)
                {
                    continue;
                }
                property.SetValue(settings, ConvertValue(Convert.ToString(row["SettingValue"], CultureInfo.InvariantCulture), property.PropertyType), null);
            }
        }

        private static object ConvertValue(string value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(bool))
            {
                return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("on", StringComparison.OrdinalIgnoreCase);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}

// Stand-in for DNN's DotNetNuke.Services.Localization.LocaleController: the portal's languages (Languages + PortalLanguages tables).
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Data;

namespace DotNetNuke.Services.Localization
{
    public class LocaleController
    {
        // Keyed by culture code ("en-US").
        public Dictionary<string, Locale> GetLocales(int portalID)
        {
            Dictionary<string, Locale> locales = new Dictionary<string, Locale>();
            // The stub queries the database on every call, while DNN serves a portal's locales
            // from its cache.
            DataTable table = DataProvider.Query(
                "SELECT l.[CultureCode], l.[CultureName] FROM [PortalLanguages] pl JOIN [Languages] l ON l.[LanguageID] = pl.[LanguageID] " +
                "WHERE pl.[PortalID] = @p0 ORDER BY l.[CultureCode]", portalID);
            foreach (DataRow row in table.Rows)
            {
                Locale locale = new Locale();
                locale.Code = row["CultureCode"].ToString();
                locale.Text = row["CultureName"].ToString();
                locales.Add(locale.Code, locale);
            }
            return locales;
        }
    }
}

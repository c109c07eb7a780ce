using System;
using System.Globalization;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.CommonHelper
{
    /// <summary>Dates between UTC (as stored) and the portal's time zone, and dates read from query strings.</summary>
    public static class DateTimeHelper
    {
        private static readonly DateTime SqlMinDate = new DateTime(1753, 1, 1);
        private static readonly DateTime SqlMaxDate = new DateTime(9999, 12, 31, 23, 59, 59);

        private static readonly string[] QueryDateFormats =
        {
            "yyyy-MM-dd", "yyyy-M-d", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss",
            "d.M.yyyy", "d-M-yyyy", "M/d/yyyy"
        };

        /// <summary>A UTC date in the portal's time zone; daylightSavingHours, when given, is added to it.</summary>
        public static DateTime ConvertDateTimeFromUTC(DateTime utcDate, PortalSettings portalSettings, int? daylightSavingHours)
        {
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcDate, DateTimeKind.Utc), portalSettings.TimeZone);
            return daylightSavingHours.HasValue ? local.AddHours(daylightSavingHours.Value) : local;
        }

        /// <summary>A date of the portal's time zone in UTC; daylightSavingHours, when given, is taken off it first.</summary>
        public static DateTime ConvertDateTimeToUTC(DateTime localDate, PortalSettings portalSettings, int? daylightSavingHours)
        {
            DateTime local = DateTime.SpecifyKind(localDate, DateTimeKind.Unspecified);
            if (daylightSavingHours.HasValue)
            {
                local = local.AddHours(-daylightSavingHours.Value);
            }
            return TimeZoneInfo.ConvertTimeToUtc(local, portalSettings.TimeZone);
        }

        /// <summary>A date from a query-string value (yyyy-MM-dd[ HH:mm[:ss]], d.M.yyyy, M/d/yyyy...); null when it is none or out of SQL's range.</summary>
        public static DateTime? GetValidatedValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            DateTime date;
            if (!DateTime.TryParseExact(value.Trim(), QueryDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && !DateTime.TryParse(value.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
            {
                return null;
            }
            if (date < SqlMinDate || date > SqlMaxDate)
            {
                return null;
            }
            return date;
        }

        /// <summary>Parses year, month and day of a date that SQL can hold.</summary>
        public static bool SqlValidDate(string year, string month, string day, out int yearValue, out int monthValue, out int dayValue)
        {
            dayValue = 0;
            return SqlValidDate(year, month, out yearValue, out monthValue)
                && int.TryParse(day, NumberStyles.Integer, CultureInfo.InvariantCulture, out dayValue)
                && dayValue >= 1 && dayValue <= DateTime.DaysInMonth(yearValue, monthValue);
        }

        /// <summary>Parses year and month of a date that SQL can hold.</summary>
        public static bool SqlValidDate(string year, string month, out int yearValue, out int monthValue)
        {
            monthValue = 0;
            return SqlValidYear(year, out yearValue)
                && int.TryParse(month, NumberStyles.Integer, CultureInfo.InvariantCulture, out monthValue)
                && monthValue >= 1 && monthValue <= 12;
        }

        /// <summary>Parses a year that SQL's datetime can hold (1753-9999).</summary>
        public static bool SqlValidYear(string year, out int yearValue)
        {
            return int.TryParse(year, NumberStyles.Integer, CultureInfo.InvariantCulture, out yearValue)
                && yearValue >= SqlMinDate.Year && yearValue <= SqlMaxDate.Year;
        }
    }
}

/*
 * A category menu's options: which item kinds and event dates its counts take in, whether empty
 * categories show, and the permission source.
 */
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public partial class MenuController
    {
        /// <summary>What a category menu counts and shows.</summary>
        public class MenuSettings
        {
            public int ModuleID { get; set; }

            /// <summary>
            /// CategoryController reads this flag, and with it set, categories whose count is 0
            /// still get a menu item.
            /// </summary>
            public bool ShowEmptyCategories { get; set; }

            public bool ShowAllCategories { get; set; }

            public bool CountArticles { get; set; }

            public bool CountEvents { get; set; }

            public EventsFilterType EventsFilterType { get; set; }

            public int CountEventsLimitByDays { get; set; }

            public SecuritySettings.PermissionSources PermissionSource { get; set; }

            public int PermissionSourceID { get; set; }
        }
    }
}

/*
 * Shapes the settings object that is serialized to JSON for the page script; the nested classes
 * exist only to place the Google Maps key at google.maps.api.key. Every constructor in the chain
 * creates the next level, so setting the key never meets a null.
 */
using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    public static partial class EdsJs
    {
        /// <summary>
        /// The settings JSON: {"name": ..., "google": {"maps": {"api": {"key": ...}}}, "items": [...]}.
        /// Lower-case names are the JSON names.
        /// </summary>
        public class EdsJsSettings
        {
            public EdsJsSettings()
            {
                google = new GoogleSettings();
                items = new List<string>();
            }

            public EdsJsSettings(string name, string googleApiKey, List<string> items)
            {
                this.name = name;
                google = new GoogleSettings();
                google.maps.api.key = googleApiKey;
                // The given list is stored as the same reference, not a copy. A null argument
                // therefore leaves items null here, whereas the parameterless constructor gives an
                // empty list.
                this.items = items;
            }

            public string name { get; set; }

            public GoogleSettings google { get; set; }

            public List<string> items { get; set; }

            public class GoogleSettings
            {
                public GoogleSettings()
                {
                    maps = new MapsSettings();
                }

                public MapsSettings maps { get; set; }
            }

            public class MapsSettings
            {
                public MapsSettings()
                {
                    api = new ApiSettings();
                }

                public ApiSettings api { get; set; }
            }

            public class ApiSettings
            {
                public string key { get; set; }
            }
        }
    }
}

using System.Globalization;
using System.Threading;
using DotNetNuke.Entities.Modules;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// Base of the module's controls: the DNN module base plus the module's shared state, resource file names and
    /// template markers.
    /// </summary>
    public class NewsBase : PortalModuleBase
    {
        // strings of the string table that the controls use in their field initialisers
        protected static readonly string string448 = StringTable.StringLookup.Get(448);
        /// <summary>
        /// Looked up once, when the class initializes. If a lookup throws, the type cannot
        /// initialize and every control based on it fails.
        /// </summary>
        protected static readonly string string510 = StringTable.StringLookup.Get(510);
        protected static readonly string string564 = StringTable.StringLookup.Get(564);
        protected static readonly string string608 = StringTable.StringLookup.Get(608);
        protected static readonly string string656 = StringTable.StringLookup.Get(656);
        protected static readonly string string686 = StringTable.StringLookup.Get(686);
        protected static readonly string string1922 = StringTable.StringLookup.Get(1922);
        protected static readonly string string3552 = StringTable.StringLookup.Get(3552);
        protected static readonly string string3702 = StringTable.StringLookup.Get(3702);
        protected static readonly string string4008 = StringTable.StringLookup.Get(4008);
        protected static readonly string string4180 = StringTable.StringLookup.Get(4180);
        protected static readonly string string4214 = StringTable.StringLookup.Get(4214);
        protected static readonly string string4270 = StringTable.StringLookup.Get(4270);
        protected static readonly string string4322 = StringTable.StringLookup.Get(4322);
        protected static readonly string string4398 = StringTable.StringLookup.Get(4398);
        protected static readonly string string4456 = StringTable.StringLookup.Get(4456);
        protected static readonly string string5526 = StringTable.StringLookup.Get(5526);
        protected static readonly string string5596 = StringTable.StringLookup.Get(5596);
        protected static readonly string string5668 = StringTable.StringLookup.Get(5668);
        protected static readonly string string5744 = StringTable.StringLookup.Get(5744);
        protected static readonly string string5830 = StringTable.StringLookup.Get(5830);
        protected static readonly string string5886 = StringTable.StringLookup.Get(5886);

        // markers of the explorer-operations block of a list template (the +13/+23/+30 offsets of the callers are
        // the lengths of LoopByBeginString, EndRecyclBin and EndApproveLink)
        protected const string LoopItemsBeginString = "[LOOP:ITEMS]";
        /// <summary>
        /// This text is 13 characters long, and callers skip past it with +13. Changing it means
        /// changing that offset.
        /// </summary>
        protected const string LoopByBeginString = "LOOPBY:SOURCE";
        protected const string Id_RSSPseudo = "[EXPLOREROP:RSSID]";
        /// <summary>
        /// The module id and QSRequestTypeRSS follow it, as in ~/rss.aspx?mid=7&amp;type=rss.
        /// </summary>
        protected const string DnnLinkRSS = "~/rss.aspx?mid=";
        protected const string QSRequestTypeRSS = "&type=rss";
        protected const string BeginRecyclBin = "[IF:EXPLOREROP:RSSURL]";
        /// <summary>
        /// This text is 23 characters long, matching the callers' +23 offset.
        /// </summary>
        protected const string EndRecyclBin = "[/IF:EXPLOREROP:RSSURL]";
        protected const string BeginRecyclBinLink = "[EXPLOREROP:RSSLINK]";
        protected const string BeginApproveLink = "[IF:EXPLOREROP:FILTERHELPTEXT]";
        /// <summary>
        /// This text is 30 characters long, matching the callers' +30 offset.
        /// </summary>
        protected const string EndApproveLink = "[/IF:EXPLOREROP:HIDEHELPTEXTS]";
        protected const string BeginExportLink = "[IF:EXPLOREROP:SEARCHHELPTEXT]";
        /// <summary>
        /// There is no closing bracket, so every [EXPLOREROP:SHOWING...] token matches, whatever
        /// follows.
        /// </summary>
        protected const string SupShowingTokens = "[EXPLOREROP:SHOWING";
        /// <summary>
        /// Lower case and open-ended, so "[breadcrumb" followed by anything matches.
        /// </summary>
        protected const string BreadcrumbTokenStart = "[breadcrumb";

        protected EdsCacheManager edsCacheManager = new EdsCacheManager();

        protected string MainControlResxFile { get; set; }

        protected string ControlResxFile { get; set; }

        protected string SharedResxFile { get; set; }

        protected string EventRegistrationResxFile { get; set; }

        protected string CommentsResxFile { get; set; }

        protected string basePath { get; set; }

        /// <summary>The folder of the module's resource files; the controls add the file names.</summary>
        protected new string LocalResourceFile
        {
            // `new` hides the base member, so code holding a PortalModuleBase reference still
            // reads the base value, not this folder.
            get { return ControlPath + "App_LocalResources/"; }
        }

        /// <summary>The module's folder, e.g. /DesktopModules/LanraVexNews/.</summary>
        protected string _ControlPath
        {
            get { return ControlPath; }
        }

        /// <summary>Friendly URLs are off: the module's links are plain URLs.</summary>
        protected bool _UseFriendlyUrls
        {
            get { return false; }
        }

        /// <summary>The page's culture when it is not the portal's default language, else null.</summary>
        protected string LocaleCode
        {
            get
            {
                // Example: with default en-US, a de-DE page gives "de-DE", while an en-us page or
                // the invariant culture (empty name) gives null. The comparison ignores case.
                string culture = Thread.CurrentThread.CurrentCulture.Name;
                if (string.IsNullOrEmpty(culture) || string.Equals(culture, PortalSettings.DefaultLanguage, System.StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                return culture;
            }
        }

        protected NewsUIHelper GetNewsUIHelper()
        {
            return new NewsUIHelper(this);
        }
    }
}

namespace EvriRen.Modules.LanraVexNews
{
    public partial class SettingsController
    {
        /// <summary>Token passes applied to each rendered list item (NewsModuleSettings.TokenAnalizerOptions).</summary>
        public class TokenAnalizerSettings
        {
            public bool ReplaceDNNTokens { get; set; }
        }
    }
}

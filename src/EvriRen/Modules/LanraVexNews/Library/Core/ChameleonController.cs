namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>Theme switching ("chameleon") of the module.</summary>
    public class ChameleonController
    {
        /// <summary>The theme chosen for the module.</summary>
        public class ChameleonSettings
        {
        }
    }
}

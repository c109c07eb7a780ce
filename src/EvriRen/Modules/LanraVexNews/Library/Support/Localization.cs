namespace EvriRen.Modules.LanraVexNews.Library.Support
{
    /// <summary>
    /// The module's localization helpers.
    /// </summary>
    public static class Localization
    {
    }
}

namespace EvriRen.Modules.LanraVexNews.Library.Support
{
    /// <summary>
    /// The module's localization helpers (the 24 files only name the type).
    /// </summary>
    public static class Localization
    {
    }
}

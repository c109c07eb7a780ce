namespace EvriRen.Modules.LanraVexNews.ListHelpers
{
    /// <summary>The module's client-side settings object, written as JSON into a meta tag of the page head.</summary>
    public static partial class EdsJs
    {
    }
}

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>Sign-up kind of an event date (LanraVexNews_Events.EventType); no value means no sign-up.</summary>
    public enum EventArticleType : byte
    {
        Registration = 1
    }
}

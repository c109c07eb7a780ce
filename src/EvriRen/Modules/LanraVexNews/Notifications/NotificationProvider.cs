namespace EvriRen.Modules.LanraVexNews.Notifications
{
    /// <summary>
    /// Values of the portal setting NotificationProvider: how comment and article notifications are sent.
    /// </summary>
    public static class NotificationProvider
    {
        /// <summary>DNN's own notifications.</summary>
        public const string DNN = "DNN";

        /// <summary>E-mail.</summary>
        public const string SMTP = "SMTP";

        public const string Both = "Both";
    }
}

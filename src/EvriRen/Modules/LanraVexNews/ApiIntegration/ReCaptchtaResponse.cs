namespace EvriRen.Modules.LanraVexNews.ApiIntegration
{
    /// <summary>
    /// The answer of Google reCAPTCHA's siteverify ({"success": true|false, ...}).
    /// </summary>
    public class ReCaptchtaResponse
    {
        public bool Success { get; set; }
    }
}

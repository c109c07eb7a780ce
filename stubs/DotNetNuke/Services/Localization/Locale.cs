// Stand-in for DNN's DotNetNuke.Services.Localization.Locale: a language enabled on a portal.
namespace DotNetNuke.Services.Localization
{
    public class Locale
    {
        public string Code { get; set; }

        public string Text { get; set; }
    }
}

using DotNetNuke.Common;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    public static class ProfilePictureHandler
    {
        /// <summary>DNN's profile picture handler; the caller appends "?w=..&amp;h=..&amp;portalid=..&amp;userid=..".</summary>
        public static string GetProfilePictureHandler()
        {
            return Globals.ApplicationPath + "/profilepic.ashx";
        }
    }
}

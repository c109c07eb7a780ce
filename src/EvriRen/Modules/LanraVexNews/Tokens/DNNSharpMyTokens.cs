using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews.Tokens
{
    /// <summary>Replacement of the tokens of DNNSharp's MyTokens module.</summary>
    public static class DNNSharpMyTokens
    {
        /// <summary>MyTokens is not installed on this host, so there is nothing to replace.</summary>
        public static string ReplaceTokens(string html, ModuleInfo module, UserInfo user)
        {
            return html;
        }
    }
}

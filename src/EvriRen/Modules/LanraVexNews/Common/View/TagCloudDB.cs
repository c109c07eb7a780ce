using System;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    /// <summary>Tags of articles.</summary>
    public static class TagCloudDB
    {
        /// <summary>The tag's name in the given language (null/empty: the default one).</summary>
        public static string GetTagName(int tagId, string localeCode)
        {
            return Convert.ToString(DataConnection.ExecuteScalar("SELECT [Name] FROM [LanraVexNews_Tags] WHERE [TagID] = @TagID", "@TagID", tagId));
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Caching;
using EvriRen.Modules.LanraVexNews.Library.Data;
using EvriRen.Modules.LanraVexNews.ListHelpers;

namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>
    /// The module's use of the application cache (the one DotNetNuke.Common.Utilities.DataCache.GetCache reads):
    /// an entry lives CacheMinutes at most and is dropped as soon as the database file changes; the Clear methods
    /// drop a portal's or an article's entries by their key patterns.
    /// </summary>
    public class EdsCacheManager
    {
        public const int CacheMinutes = 10;

        public void SetCache(string key, object value)
        {
            if (value == null)
            {
                HttpRuntime.Cache.Remove(key);
                return;
            }
            HttpRuntime.Cache.Insert(key, value, new CacheDependency(DataConnection.DatabaseFile), DateTime.UtcNow.AddMinutes(CacheMinutes), Cache.NoSlidingExpiration);
        }

        /// <summary>Characters to replace in the portal's friendly URLs (LanraVexNews_SEOReplaceCharacters), cached.</summary>
        public Dictionary<string, string> GetSEOReplaceCharacters(int portalId)
        {
            string key = "LanraVexNews_SEOReplaceCharacters_" + portalId;
            Dictionary<string, string> characters = HttpRuntime.Cache[key] as Dictionary<string, string>;
            if (characters == null)
            {
                characters = new Dictionary<string, string>();
                DataTable table = DataConnection.ExecuteTable("SELECT [OldCharacter], [NewCharacter] FROM [LanraVexNews_SEOReplaceCharacters] WHERE [PortalID] = @PortalID", "@PortalID", portalId);
                foreach (DataRow row in table.Rows)
                {
                    characters[Convert.ToString(row["OldCharacter"])] = row["NewCharacter"] == DBNull.Value ? string.Empty : Convert.ToString(row["NewCharacter"]);
                }
                SetCache(key, characters);
            }
            return characters;
        }

        /// <summary>Drops the cached comments of an article.</summary>
        public void ClearNewsArticleCommentCacheByArticleID(int portalId, int articleId)
        {
            RemoveWhere(key => key.Contains("-Article-" + portalId + "Comments-" + articleId + "-"));
        }

        /// <summary>Drops the portal's cached lists, filters, links and comments.</summary>
        public void ClearNewsCacheByPortal(int portalId)
        {
            RemoveWhere(key => key.StartsWith("ModuleNews|" + portalId + "_")
                || key.StartsWith("List_PID_" + portalId + "_")
                || key.StartsWith("Filter_ArticleById_PID_" + portalId + "_")
                || key.StartsWith(DNNStaticStrings._cacheKey + portalId + "_links_")
                || key.Contains("-Article-" + portalId + "Comments-"));
        }

        /// <summary>Drops the portal's cached news (the module has no rotator cache of its own).</summary>
        public void ClearNewsAndRotatorCacheByPortal(int portalId)
        {
            ClearNewsCacheByPortal(portalId);
        }

        /// <summary>The author's user record and profile (one row, none without a profile), cached.</summary>
        public DataSet GetAuthorProfileAndUserInfoFromCache(int userId, int portalId)
        {
            string key = "LanraVexNews_AuthorProfile_" + portalId + "_" + userId;
            DataSet author = HttpRuntime.Cache[key] as DataSet;
            if (author == null)
            {
                author = new DataSet();
                author.Tables.Add(DataConnection.ExecuteTable(
                    "SELECT u.[DisplayName] AS [UserDisplayName], p.[Profile], u.[UserID], u.[CreatedOnDate] AS [Created], u.[Email], p.[ProfileImage], p.[FacebookURL], p.[TwitterURL], p.[LinkedInURL], p.[SocialURL], p.[Website], p.[WebsiteUseDefaultPage] " +
                    "FROM [Users] u INNER JOIN [LanraVexNews_AuthorProfile] p ON p.[UserID] = u.[UserID] WHERE u.[UserID] = @UserID AND p.[PortalID] = @PortalID",
                    "@UserID", userId, "@PortalID", portalId));
                SetCache(key, author);
            }
            return author;
        }

        /// <summary>The gallery settings: the defaults (PrettyPhoto lightbox) when the module uses the default gallery settings, else its rows of LanraVexNews_ModuleSettings named after GravityGallerySettings' properties.</summary>
        public void GetGravityGallerySettingsFromCache(ref GravityGallerySettings gallerySettings, bool useDefault, int portalId, int moduleId, int? galleryId)
        {
            gallerySettings = new GravityGallerySettings();
            if (!useDefault)
            {
                SettingsController.ApplyModuleSettings(gallerySettings, moduleId);
            }
        }

        private static void RemoveWhere(Func<string, bool> match)
        {
            List<string> keys = new List<string>();
            foreach (DictionaryEntry entry in HttpRuntime.Cache)
            {
                string key = entry.Key as string;
                if (key != null && match(key))
                {
                    keys.Add(key);
                }
            }
            foreach (string key in keys)
            {
                HttpRuntime.Cache.Remove(key);
            }
        }
    }
}

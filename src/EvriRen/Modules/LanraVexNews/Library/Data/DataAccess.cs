using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.Authors;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Library.Data
{
    /// <summary>
    /// The module's stored procedures: comments, authors, approval, the error log (LanraVexNews_Log) and the
    /// decoding of stored keys.
    /// </summary>
    public static partial class DataAccess
    {
        /// <summary>Writes an exception to the module's log.</summary>
        public static void LogException(Exception exception, string source, int userId, PortalSettings portalSettings)
        {
            // Exceptions carry no module, so -1 is stored as ModuleID.
            WriteLog("Exception", exception.ToString(), source, userId, -1, portalSettings);
        }

        /// <summary>Writes a message to the module's log.</summary>
        public static void LogMessage(string message, string source, int userId, int moduleId, PortalSettings portalSettings)
        {
            WriteLog("Message", message, source, userId, moduleId, portalSettings);
        }

        /// <summary>
        /// LogDate is stored in UTC. Without portal settings, -1 is stored as PortalID.
        /// </summary>
        private static void WriteLog(string logType, string message, string source, int userId, int moduleId, PortalSettings portalSettings)
        {
            try
            {
                DataConnection.ExecuteNonQuery(
                    "INSERT INTO [LanraVexNews_Log] ([LogDate], [LogType], [Source], [Message], [UserID], [ModuleID], [PortalID]) VALUES (@LogDate, @LogType, @Source, @Message, @UserID, @ModuleID, @PortalID)",
                    "@LogDate", DateTime.UtcNow, "@LogType", logType, "@Source", source, "@Message", message,
                    "@UserID", userId, "@ModuleID", moduleId, "@PortalID", portalSettings == null ? -1 : portalSettings.PortalId);
            }
            catch (Exception e)
            {
                // the log must not turn a handled error into a failed page
                Trace.WriteLine("LanraVexNews " + logType + " (" + source + "): " + message + " / log failed: " + e.Message);
            }
        }

        /// <summary>
        /// Decrypts a stored key (Base64 of Rijndael/CBC; key from the pass phrase, salt, hash algorithm and iterations,
        /// IV from the first 16 bytes of initVector; SHA1 when the hash algorithm is not a known name). A value that is not such a cipher text is a key stored in clear
        /// and is returned as it is.
        /// </summary>
        public static string DecodeData(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Null and "" are returned unchanged and are never treated as cipher text.
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            try
            {
                // Text that is not Base64 throws FormatException and is returned as a key stored
                // in clear.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                // The IV is always 16 bytes, Rijndael's default block size. A 10-character
                // initVector fills 10 bytes and the last 6 stay zero; a longer one is cut to 16.
                // Non-ASCII characters become '?'.
                byte[] ivBytes = new byte[16];
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector ?? string.Empty);
                Array.Copy(initVectorBytes, ivBytes, Math.Min(initVectorBytes.Length, ivBytes.Length));
#pragma warning disable 618
                // keySize is in bits: 256 gives a 32-byte key. HashAlgorithm.Create returns null
                // for a name it does not know, and SHA1 is then used. A keySize Rijndael does not
                // accept makes CreateDecryptor throw a CryptographicException, and the input is
                // then returned as it is.
                byte[] keyBytes = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue ?? string.Empty), HashAlgorithm.Create(hashAlgorithm ?? string.Empty) == null ? "SHA1" : hashAlgorithm, passwordIterations).GetBytes(keySize / 8);
#pragma warning restore 618
                // With the default PKCS7 padding, a wrong pass phrase, salt or IV usually fails on
                // the padding. The stored value then comes back unchanged instead of raising an
                // error.
                using (RijndaelManaged rijndael = new RijndaelManaged { Mode = CipherMode.CBC })
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor(keyBytes, ivBytes))
                using (MemoryStream memory = new MemoryStream(cipherBytes))
                using (CryptoStream crypto = new CryptoStream(memory, decryptor, CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    // Plain text is read as UTF-8, so the encrypting side must have written UTF-8.
                    return reader.ReadToEnd();
                }
            }
            catch (FormatException)
            {
                return cipherText;
            }
            catch (CryptographicException)
            {
                return cipherText;
            }
        }

        public static int EditArticleApproveState(ModerateApproved moderateApproved)
        {
            throw new NotImplementedException();
        }

        public static void UpdateAuthorArticleCountByArticleID(int articleId, int portalId)
        {
            throw new NotImplementedException();
        }

        public static string SelectAuthorDisplayName(int userId)
        {
            // Convert.ToString turns null and DBNull into "", so callers get "" rather than null
            // when there is no name.
            return Convert.ToString(DataConnection.ExecuteScalar("SELECT [DisplayName] FROM [Users] WHERE [UserID] = @UserID", "@UserID", userId));
        }

        public static string SelectAuthorGroupName(int authorGroupId)
        {
            return Convert.ToString(DataConnection.ExecuteScalar("SELECT [GroupName] FROM [LanraVexNews_AuthorGroups] WHERE [AuthorGroupID] = @AuthorGroupID", "@AuthorGroupID", authorGroupId));
        }

        /// <summary>The author (a user with a profile in LanraVexNews_AuthorProfile) of the given user id; null when none.</summary>
        public static AuthorInfo SelectDnnUserId(int authorId)
        {
            // The parameter is matched against UserID; when several rows match, only the first is
            // used.
            DataTable table = DataConnection.ExecuteTable("SELECT [UserID], [PortalID] FROM [LanraVexNews_AuthorProfile] WHERE [UserID] = @UserID", "@UserID", authorId);
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return new AuthorInfo { UserId = Convert.ToInt32(table.Rows[0]["UserID"]), PortalId = Convert.ToInt32(table.Rows[0]["PortalID"]) };
        }

        /// <summary>The size and resizing of the author's profile image copy made for the module; null when none was made.</summary>
        public static AuthorProfileImage GetAuthorProfileImageInfo(int portalId, int userId, int moduleId, ArticleProfileImageType profileImageType)
        {
            // The type is matched by its enum name, the same text InsertUpdateAuthorProfileImage
            // stores.
            DataTable table = DataConnection.ExecuteTable("SELECT [Width], [Height], [Resizing] FROM [LanraVexNews_AuthorProfileImages] WHERE [ModuleID] = @ModuleID AND [UserID] = @UserID AND [ProfileImageType] = @Type",
                "@ModuleID", moduleId, "@UserID", userId, "@Type", profileImageType.ToString());
            if (table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            // Created is true because the size came from a stored row.
            return new AuthorProfileImage { ModuleID = moduleId, UserID = userId, Width = Convert.ToInt32(row["Width"]), Height = Convert.ToInt32(row["Height"]), Resizing = Convert.ToString(row["Resizing"]), Created = true, ProfileImageType = profileImageType };
        }

        public static void InsertUpdateAuthorProfileImage(AuthorProfileImage profileImage)
        {
            // The type is stored by enum name; renaming an ArticleProfileImageType member leaves
            // its stored rows unmatched by later lookups.
            DataConnection.ExecuteNonQuery("INSERT OR REPLACE INTO [LanraVexNews_AuthorProfileImages] ([ModuleID], [UserID], [ProfileImageType], [Width], [Height], [Resizing]) VALUES (@ModuleID, @UserID, @Type, @Width, @Height, @Resizing)",
                "@ModuleID", profileImage.ModuleID, "@UserID", profileImage.UserID, "@Type", profileImage.ProfileImageType.ToString(),
                "@Width", profileImage.Width, "@Height", profileImage.Height, "@Resizing", profileImage.Resizing);
        }
    }
}

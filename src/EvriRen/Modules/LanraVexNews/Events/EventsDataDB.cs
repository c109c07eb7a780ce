using System;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Library.Core;
using EvriRen.Modules.LanraVexNews.Library.Data;

namespace EvriRen.Modules.LanraVexNews.Events
{
    /// <summary>
    /// Event sign-up data: rows of LanraVexNews_EventRegistrations. A date without RecurringID is the article's date
    /// Article.ArticleEventInfo.Load gives (the next to come, else the last).
    /// </summary>
    public static class EventsDataDB
    {
        /// <summary>
        /// The article is a visible event of the portal; its date has a sign-up (EventType); the signed-in user may sign
        /// up: an administrator, else by the article's own roles when it has them, else by the module's EventRegistration.
        /// </summary>
        public static EventSignUpViewData HasEventSignUpViewPermission(EventSignUpParameters parameters)
        {
            EventSignUpViewData data = new EventSignUpViewData();
            // A null result means there is no such row: wrong portal, inactive, unapproved or not
            // an event. In that case nothing is granted.
            object hasPermissions = DataConnection.ExecuteScalar("SELECT [HasPermissions] FROM [LanraVexNews_Articles] WHERE [ArticleID] = @ArticleID AND [PortalID] = @PortalID AND [Active] = 1 AND [Approved] = 1 AND [EventArticle] = 1",
                "@ArticleID", parameters.ArticleID, "@PortalID", parameters.PortalID);
            Article.ArticleEventInfo date = hasPermissions == null ? null : Article.ArticleEventInfo.Load(parameters.ArticleID, parameters.RecurringID);
            data.CanViewArticle = date != null;
            data.IsRegistrationEnabled = date != null && date.EventType.HasValue;
            // A user id of 0 or below is not signed in and never gets rights.
            if (data.IsRegistrationEnabled && parameters.UserID > 0)
            {
                SettingsController settings = new SettingsController();
                // Administrators skip the permission queries. A non-zero HasPermissions lets the
                // article's own roles decide instead of the module settings.
                data.HasRegistrationRights = parameters.IsAdminOrSuperUser || (Convert.ToInt64(hasPermissions) != 0
                    ? PermissionsDB.HasRegistrationPermissionsByArtilcePermissions(parameters.PortalID, parameters.ArticleID, parameters.UserID)
                    : new PermissionsController().GetPermissions(PortalSettings.Current, new UserController().GetUser(parameters.PortalID, parameters.UserID), settings.GetModuleSettings(null, parameters.News_ModuleID)).EventRegistration);
            }
            return data;
        }

        /// <summary>The user's answer for the event occurrence: 1 attending, 0 not attending, 2 maybe, -1 none.</summary>
        public static short GetEventRegisteredUserStatus(int articleID, int? recurringID, int userID)
        {
            // If several rows exist, the one with the highest EventRegistrationID wins. DateOf
            // turns a missing RecurringID into the same concrete id that
            // SetEventRegisteredUserStatus stores.
            object status = DataConnection.ExecuteScalar("SELECT [Status] FROM [LanraVexNews_EventRegistrations] WHERE [ArticleID] = @ArticleID AND [RecurringID] = @RecurringID AND [UserID] = @UserID ORDER BY [EventRegistrationID] DESC LIMIT 1",
                "@ArticleID", articleID, "@RecurringID", DateOf(articleID, recurringID), "@UserID", userID);
            // No row gives -1.
            return status == null ? (short)-1 : Convert.ToInt16(status);
        }

        /// <summary>Stores the signed-in user's answer for the event occurrence (replacing an earlier one).</summary>
        public static void SetEventRegisteredUserStatus(int articleID, int? recurringID, int userID, short status)
        {
            int date = DateOf(articleID, recurringID);
            // Only Status changes on an existing row, so its form data stays. A new row is
            // inserted only when none matched.
            if (DataConnection.ExecuteNonQuery("UPDATE [LanraVexNews_EventRegistrations] SET [Status] = @Status WHERE [ArticleID] = @ArticleID AND [RecurringID] = @RecurringID AND [UserID] = @UserID",
                "@Status", status, "@ArticleID", articleID, "@RecurringID", date, "@UserID", userID) == 0)
            {
                DataConnection.ExecuteNonQuery("INSERT INTO [LanraVexNews_EventRegistrations] ([ArticleID], [RecurringID], [UserID], [Status]) VALUES (@ArticleID, @RecurringID, @UserID, @Status)",
                    "@Status", status, "@ArticleID", articleID, "@RecurringID", date, "@UserID", userID);
            }
        }

        /// <summary>The user (signed in), else the email address, has a form registration for the event date.</summary>
        public static bool IsRegistered(int articleID, int recurringID, int userID, string email)
        {
            // Email IS NOT NULL limits the count to form registrations, not bare status rows. A
            // user id of 0 or below is replaced by -2 instead of being matched as given, which
            // leaves the email to decide.
            return Convert.ToInt64(DataConnection.ExecuteScalar("SELECT COUNT(*) FROM [LanraVexNews_EventRegistrations] WHERE [ArticleID] = @ArticleID AND [RecurringID] = @RecurringID AND [Email] IS NOT NULL AND ([UserID] = @UserID OR [Email] = @Email)",
                "@ArticleID", articleID, "@RecurringID", recurringID, "@UserID", userID > 0 ? userID : -2, "@Email", email)) > 0;
        }

        /// <summary>Stores a registration through the form (attending, unpaid); returns its id.</summary>
        public static int AddEventRegistration(int articleID, int recurringID, int userID, string firstName, string lastName, string email, int numberOfTickets, string message, decimal amount)
        {
            // last_insert_rowid() in the same command returns the id of the row just inserted.
            return Convert.ToInt32(DataConnection.ExecuteScalar("INSERT INTO [LanraVexNews_EventRegistrations] ([ArticleID], [RecurringID], [UserID], [FirstName], [LastName], [Email], [NumberOfTickets], [Message], [Amount]) "
                + "VALUES (@ArticleID, @RecurringID, @UserID, @FirstName, @LastName, @Email, @NumberOfTickets, @Message, @Amount); SELECT last_insert_rowid();",
                "@ArticleID", articleID, "@RecurringID", recurringID, "@UserID", userID, "@FirstName", firstName, "@LastName", lastName, "@Email", email,
                "@NumberOfTickets", numberOfTickets, "@Message", message, "@Amount", amount));
        }

        /// <summary>
        /// Returns -1 when the article has no event date.
        /// </summary>
        private static int DateOf(int articleID, int? recurringID)
        {
            Article.ArticleEventInfo date = Article.ArticleEventInfo.Load(articleID, recurringID);
            return date == null ? -1 : date.RecurringID;
        }
    }
}

// Stand-in for DNN's DotNetNuke.Services.Journal.JournalController: stores journal items in the Journal table.
using System;
using System.Web.Script.Serialization;
using DotNetNuke.Data;
using DotNetNuke.Framework;

namespace DotNetNuke.Services.Journal
{
    public class JournalController : ServiceLocator<IJournalController, JournalController>, IJournalController
    {
        protected override Func<IJournalController> GetFactory()
        {
            return () => new JournalController();
        }

        /// <summary>
        /// This stub only inserts the row, while DNN also writes the new row's id back into the
        /// item's JournalId.
        /// </summary>
        public void SaveJournalItem(JournalItem journalItem, int tabId)
        {
            string itemData = journalItem.ItemData == null ? null : new JavaScriptSerializer().Serialize(journalItem.ItemData);
            DataProvider.Execute(
                "INSERT INTO [Journal] ([JournalTypeID], [PortalID], [TabID], [UserID], [ProfileID], [SocialGroupID], [Title], [ItemData], [ContentItemID], [SecuritySet], [DateCreated]) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                journalItem.JournalTypeId, journalItem.PortalId, tabId, journalItem.UserId, journalItem.ProfileId, journalItem.SocialGroupId,
                journalItem.Title, itemData, journalItem.ContentItemId, journalItem.SecuritySet, journalItem.DateCreated);
        }
    }
}

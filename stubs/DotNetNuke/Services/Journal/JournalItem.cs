// Stand-in for DNN's DotNetNuke.Services.Journal.JournalItem: one entry of the journal.
using System;

namespace DotNetNuke.Services.Journal
{
    /// <summary>
    /// One journal entry; unlike DNN's JournalItem, it has no JournalId.
    /// </summary>
    public class JournalItem
    {
        public int PortalId { get; set; }

        public int ProfileId { get; set; }

        public int UserId { get; set; }

        public int SocialGroupId { get; set; }

        public int JournalTypeId { get; set; }

        public string Title { get; set; }

        public ItemData ItemData { get; set; }

        public int ContentItemId { get; set; }

        public string SecuritySet { get; set; }

        public DateTime DateCreated { get; set; }
    }
}

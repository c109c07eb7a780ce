// Stand-in for DNN's DotNetNuke.Common.Lists.ListController: list entries from the Lists table.
using System.Data;
using DotNetNuke.Data;

namespace DotNetNuke.Common.Lists
{
    public class ListController
    {
        // null when there is no entry with that id.
        public ListEntryInfo GetListEntryInfo(int entryId)
        {
            // Only Text is filled in this stub, unlike DNN, which fills the whole entry.
            DataRow row = DataProvider.QueryRow("SELECT [Text] FROM [Lists] WHERE [EntryID] = @p0", entryId);
            if (row == null)
            {
                return null;
            }
            ListEntryInfo entry = new ListEntryInfo();
            entry.Text = row["Text"].ToString();
            return entry;
        }
    }
}

// Stand-in for DNN's DotNetNuke.Services.Journal.IJournalController: the journal (activity stream) service.
namespace DotNetNuke.Services.Journal
{
    public interface IJournalController
    {
        void SaveJournalItem(JournalItem journalItem, int tabId);
    }
}

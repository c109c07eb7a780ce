namespace EvriRen.Modules.LanraVexNews.Workflows
{
    /// <summary>
    /// Whether an article's workflow state is already passed or still to come.
    /// </summary>
    public enum ArticleWorkflowStateStatus
    {
        Done,
        Planned
    }
}

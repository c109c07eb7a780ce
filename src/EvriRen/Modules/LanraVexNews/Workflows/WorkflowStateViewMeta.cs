namespace EvriRen.Modules.LanraVexNews.Workflows
{
    /// <summary>
    /// One workflow state of an article, as seen by the current user.
    /// </summary>
    public class WorkflowStateViewMeta
    {
        public ArticleWorkflowStateStatus Status { get; set; }

        public WorkflowStateType WorkflowStateType { get; set; }

        /// <summary>Every user may edit the article in this state.</summary>
        public bool AllUserEdit { get; set; }

        public bool CanuserApprove { get; set; }
    }
}

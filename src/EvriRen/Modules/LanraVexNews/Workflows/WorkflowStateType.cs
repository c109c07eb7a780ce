/*
 * Kind of workflow state that WorkflowStateViewMeta reports: InProgress or Verification.
 */
namespace EvriRen.Modules.LanraVexNews.Workflows
{
    public enum WorkflowStateType
    {
        InProgress,
        Verification
    }
}

/*
 * Approval states with explicit values starting at 1, leaving 0 unnamed.
 */
namespace Bratalor.LegacyNetSuiteCache.Domain.Common.Models
{
    public enum ApprovalStatusEnum
    {
        PendingApproval = 1,
        Approved = 2
    }
}

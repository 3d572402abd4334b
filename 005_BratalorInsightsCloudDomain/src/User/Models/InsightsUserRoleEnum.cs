/*
 * Role values for users, returned as a sequence by IUserQueryHandler; the values are implicit, so
 * each member's integer is its position from 0 and inserting or reordering members shifts them.
 */
namespace Bratalor.Insights.Cloud.Domain.User.Models
{
    public enum InsightsUserRoleEnum
    {
        InsightsSystemAdmin,
        InsightsAccountUser,
        InsightsAdministrator,
        InsightsAdministratorAdmin,
        InsightsAdministratorLibraryManager,
        InsightsAdministratorAccountManager,
        InsightsAdministratorContentManager,
        InsightsAdministratorSystemManager,
        InsightsAdministratorLicenseManager,
        InsightsAdministratorAccountExporter,
        InsightsAssociateUser
    }
}

/*
 * Roles held by an administrator: ten names whose order fixes their underlying values 0 to 9,
 * matching AdministratorActiveRoleEnum one to one.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Models;

public enum AdministratorRoleEnum
{
    CentralSystemAdmin,

    CentralAdministratorAdmin,

    CentralAdministratorContentManager,

    CentralAdministratorCustomerManager,

    CentralAdministratorChargifyManager,

    CentralAdministratorSystemManager,

    CentralAdministratorUserManager,

    CentralAdministratorPaymentPlanManager,

    CentralAdministratorPromotionManager,

    CentralAdministratorAccountServices,
}

/*
 * Lists the same ten role names as AdministratorRoleEnum, in the same order and so with the same
 * underlying values 0 to 9.
 */
namespace Bratalor.Central.Cloud.Domain.Administrator.Models;

public enum AdministratorActiveRoleEnum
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

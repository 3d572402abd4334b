/*
 * Lists nine administrator roles. The extra LucidAdministratorLibraryApprover at 3 shifts every
 * later member by one, so LucidAdministratorAccountManager is 4 here but 3 in
 * AdministratorActiveRoleEnum.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Models;
public enum AdministratorRoleEnum
    {
        LucidSystemAdmin,
        LucidAdministratorAdmin,
        LucidAdministratorLibraryManager,
        LucidAdministratorLibraryApprover,
        LucidAdministratorAccountManager,
        LucidAdministratorContentManager,
        LucidAdministratorSystemManager,
        LucidAdministratorLicenseManager,
        LucidAdministratorAccountExporter
    }

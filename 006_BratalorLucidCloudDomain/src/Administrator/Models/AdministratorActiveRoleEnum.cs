/*
 * Lists eight administrator roles. Each value's number follows its position, so LucidSystemAdmin
 * is 0 and LucidAdministratorAccountExporter is 7.
 */
namespace Bratalor.Lucid.Cloud.Domain.Administrator.Models;

public enum AdministratorActiveRoleEnum
{
    LucidSystemAdmin,
    LucidAdministratorAdmin,
    LucidAdministratorLibraryManager,
    LucidAdministratorAccountManager,
    LucidAdministratorContentManager,
    LucidAdministratorSystemManager,
    LucidAdministratorLicenseManager,
    LucidAdministratorAccountExporter
}

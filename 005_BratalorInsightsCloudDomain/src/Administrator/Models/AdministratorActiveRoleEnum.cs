/*
 * Lists administrator roles with fixed integer values from 0 to 7. InsightsSystemAdmin is 0, so
 * default(AdministratorActiveRoleEnum) yields it.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Models; 

public enum AdministratorActiveRoleEnum {
    InsightsSystemAdmin = 0,
    
    InsightsAdministratorAdmin = 1,
    InsightsAdministratorLibraryManager = 2,
    InsightsAdministratorAccountManager = 3,
    InsightsAdministratorContentManager = 4,
    InsightsAdministratorSystemManager = 5,
    InsightsAdministratorLicenseManager = 6,
    InsightsAdministratorAccountExporter = 7,
}

/*
 * Has the same member names and values as AdministratorActiveRoleEnum, so casting a value through
 * int maps each role to the member of the same name.
 */
namespace Bratalor.Insights.Cloud.Domain.Administrator.Models; 

public enum AdministratorRoleEnum {
    InsightsSystemAdmin = 0,
    
    InsightsAdministratorAdmin = 1,
    InsightsAdministratorLibraryManager = 2,
    InsightsAdministratorAccountManager = 3,
    InsightsAdministratorContentManager = 4,
    InsightsAdministratorSystemManager = 5,
    InsightsAdministratorLicenseManager = 6,
    InsightsAdministratorAccountExporter = 7,
}

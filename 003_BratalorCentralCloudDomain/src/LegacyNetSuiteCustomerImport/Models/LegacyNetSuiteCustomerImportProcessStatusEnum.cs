/*
 * Lists the status values of a legacy customer import, with Pending as the default.
 */
namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

public enum LegacyNetSuiteCustomerImportProcessStatusEnum
{
    Pending,
    Running,
    Completed,
    Error
}

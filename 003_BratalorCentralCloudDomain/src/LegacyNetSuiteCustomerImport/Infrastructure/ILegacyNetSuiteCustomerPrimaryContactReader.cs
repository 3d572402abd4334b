/*
 * Declares a reader that returns every primary contact record in one enumerable. It takes only a
 * cancellation token, with no filter or paging parameter.
 */
using Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Models;

namespace Bratalor.Central.Cloud.Domain.LegacyNetSuiteCustomerImport.Infrastructure;

public interface ILegacyNetSuiteCustomerPrimaryContactReader
{
    Task<IEnumerable<LegacyNetSuiteCustomerPrimaryContactModel>> GetAllAsync(CancellationToken cancellationToken = default);
}

/*
 * Given one legacy customer id, asynchronously returns the related legacy customer ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Common.Infrastructure;

public interface ILegacyCustomerMappingReader
{
    Task<IEnumerable<string>> GetRelatedLegacyCustomerIdsAsync(string legacyCustomerId);
}

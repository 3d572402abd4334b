/*
 * Declares a single asynchronous read that returns every shipping method configuration as one
 * sequence, with no filter or paging parameter.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.ShippingMethod.Infrastructure
{
    public interface IShippingMethodConfigurationReader
    {
        Task<IEnumerable<ShippingMethodConfigurationModel>> GetAllAsync(CancellationToken cancellationToken = default);
    }
}

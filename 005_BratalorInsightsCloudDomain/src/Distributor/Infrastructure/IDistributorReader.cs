/*
 * Reads stored distributors. One overload fetches a single DistributorModel for an id query, and
 * the other returns a PagedResult page for a get-all query. Both signatures match overloads in
 * IDistributorQueryHandler, which covers these queries and more.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure
{
    // ReSharper disable once UnusedTypeParameter
#pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorReader
#pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

/*
 * Declares the read side for description section options. It returns one option by id, or all
 * options as an unpaged IEnumerable, with a separate overload for the cached form of get-all.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductDescriptionSectionOptionQueryHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Both get-all overloads share one return type, so callers can switch between the cached
        /// and uncached reads without changing how they consume the result.
        /// </summary>
        Task<IEnumerable<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllWithCacheQuery query, CancellationToken cancellationToken = default);
    }
}

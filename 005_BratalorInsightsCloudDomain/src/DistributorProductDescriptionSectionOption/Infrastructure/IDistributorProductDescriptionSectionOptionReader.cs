/*
 * Reads description section options from storage: one option by id, a paged list for the
 * reader-specific get-all query, and the next id. Here the next id comes from a query, whereas
 * distributors and products get new ids from separate IdGenerator interfaces.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Infrastructure
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductDescriptionSectionOptionReader
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductDescriptionSectionOptionModel> HandleAsync(DistributorProductDescriptionSectionOptionGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorProductDescriptionSectionOptionModel>> HandleAsync(DistributorProductDescriptionSectionOptionGetAllForReaderQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns the next id as a plain string rather than as a model.
        /// </summary>
        Task<string> HandleAsync(DistributorProductDescriptionSectionOptionGetNextIdQuery query, CancellationToken cancellationToken = default);
    }
}

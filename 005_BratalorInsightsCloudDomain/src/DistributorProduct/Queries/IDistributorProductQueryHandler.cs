/*
 * Declares the read side for distributor products, with one HandleAsync overload per query type.
 * Results come in several shapes: single models with or without details, paged lists of models,
 * summaries or events, an unpaged sequence, and a byte array for the Excel export. Further
 * overloads return items from other domains that are tied to a product: vector items,
 * contraindication question results and article briefs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Article.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.Vector.Models;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductQueryHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<DistributorProductWithDetailsModel> HandleAsync(DistributorProductGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The lookups by legacy id and by name each return a single model, the same as the by-id
        /// lookup.
        /// </summary>
        Task<DistributorProductModel> HandleAsync(DistributorProductGetByLegacyIdQuery query, CancellationToken cancellationToken = default);
        Task<DistributorProductModel> HandleAsync(DistributorProductGetByNameQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// The Excel query returns raw file bytes, the same byte[] shape that
        /// IDistributorProductExcelWriter.GetFileAsBytes produces.
        /// </summary>
        Task<byte[]> HandleAsync(DistributorProductGetExcelFileQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(DistributorProductGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorProductGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the get-all overload above, this one returns a plain IEnumerable instead of a
        /// PagedResult page.
        /// </summary>
        Task<IEnumerable<DistributorProductModel>> HandleAsync(DistributorProductGetAllWithoutPagingQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<VectorItemModel>> HandleAsync(DistributorProductGetVectorItemsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ContraindicationQuestionResultModel>> HandleAsync(DistributorProductGetContraindicationQuestionResultsQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ArticleBriefModel>> HandleAsync(DistributorProductGetArticlesQuery query, CancellationToken cancellationToken = default);
    }
}

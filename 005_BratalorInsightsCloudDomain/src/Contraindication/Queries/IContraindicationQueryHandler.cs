/*
 * Query-side contract for contraindications, with the overload chosen by query type. Besides the
 * reader's by-id and paged lookups, it pages through ContraindicationItemModel entries and through
 * ContraindicationQuestionResultModel results. Those two queries have no counterpart on the reader
 * interface. Every list here comes back as a PagedResult, and only the by-id lookup returns a
 * single model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    public interface IContraindicationQueryHandler
    {
        Task<ContraindicationModel> HandleAsync(ContraindicationGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ContraindicationModel>> HandleAsync(ContraindicationGetAllQuery query,
            CancellationToken cancellationToken = default);
            
        Task<PagedResult<ContraindicationItemModel>> HandleAsync(ContraindicationGetItemsQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ContraindicationQuestionResultModel>> HandleAsync(
            ContraindicationGetContraindicationQuestionResultsQuery query,
            CancellationToken cancellationToken = default);
    }
}

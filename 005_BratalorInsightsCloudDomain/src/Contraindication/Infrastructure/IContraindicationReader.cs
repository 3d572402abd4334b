/*
 * Storage-side read contract for contraindications. It dispatches by query type to one
 * ContraindicationModel by id or a PagedResult page of them. The query handler also answers item
 * and question-result queries that this reader does not offer.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Contraindication.Models;
using Bratalor.Insights.Cloud.Domain.Contraindication.Queries;
using ZettaVision.CloudCore.Domain;

#nullable enable
namespace Bratalor.Insights.Cloud.Domain.Contraindication.Infrastructure
{
    public interface IContraindicationReader
    {
        Task<ContraindicationModel> HandleAsync(ContraindicationGetByIdQuery query,
            CancellationToken cancellationToken = default);

        Task<PagedResult<ContraindicationModel>> HandleAsync(ContraindicationGetAllQuery query,
            CancellationToken cancellationToken = default);
    }
}

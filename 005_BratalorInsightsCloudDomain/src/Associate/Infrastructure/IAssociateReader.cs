/*
 * Declares read-side access for associates: a lookup by AssociateGetByIdQuery and a paged listing
 * by AssociateGetAllQuery. Both signatures reappear in IAssociateQueryHandler.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Associate.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Queries;

namespace Bratalor.Insights.Cloud.Domain.Associate.Infrastructure
{
    public interface IAssociateReader
    {
        Task<AssociateModel> HandleAsync(AssociateGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AssociateModel>> HandleAsync(AssociateGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

/*
 * Declares every associate read operation as a HandleAsync overload selected by query type. Single
 * lookup and paged listing each have a plain variant and a WithDetail variant, and the plain ones
 * share signatures with IAssociateReader. Further overloads return paged login history as account
 * login entry models, an invitation URL model, and a metric model.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Associate.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public interface IAssociateQueryHandler
    {
        Task<AssociateModel> HandleAsync(AssociateGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<AssociateWithDetailModel> HandleAsync(AssociateGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AssociateModel>> HandleAsync(AssociateGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AssociateWithDetailModel>> HandleAsync(AssociateGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Events come as pages of AggregateEventModel, and the next overload returns the same
        /// pages with details.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(AssociateGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(AssociateGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AccountLoginEntryModel>> HandleAsync(AssociateGetLoginHistoryQuery query, CancellationToken cancellationToken = default);
        Task<AssociateInvitationUrlModel> HandleAsync(AssociateGetInvitationUrlQuery query, CancellationToken cancellationToken = default);
        Task<AssociateMetricModel> HandleAsync(AssociateGetMetricByIdQuery query, CancellationToken cancellationToken = default);
    }
}

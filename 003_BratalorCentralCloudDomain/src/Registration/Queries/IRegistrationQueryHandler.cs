/*
 * Declares every registration query as a HandleAsync overload chosen by query type. It covers by
 * id, paged get-all, paged aggregate events with or without details, an email availability check
 * and a count.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Queries
{
    public interface IRegistrationQueryHandler
    {
        Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Event queries return AggregateEventModel pages from the shared library rather than
        /// registration models.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns IntResultModel with no continuation token, unlike the reader's count overload.
        /// </summary>
        Task<IntResultModel> HandleAsync(RegistrationGetCountQuery query, CancellationToken cancellationToken = default);
    }
}

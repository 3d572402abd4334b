/*
 * Declares the registration read side: one RegistrationModel by id, a paged get-all, and a count.
 * The count result carries a continuation token, whereas the query handler returns a plain
 * IntResultModel for the same query.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Registration.Infrastructure
{
    public interface IRegistrationReader
    {
        Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default);
        Task<IntWithContinuationTokenResultModel> HandleAsync(RegistrationGetCountQuery query, CancellationToken cancellationToken = default);
    }
}

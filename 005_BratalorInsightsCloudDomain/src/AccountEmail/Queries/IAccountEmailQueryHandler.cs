/*
 * Read side for account emails: one email by id, a paged list, and a with-details model for the
 * populated email template by id. The reader's next-id query has no counterpart here.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Queries
{
    public interface IAccountEmailQueryHandler
    {
        Task<AccountEmailModel>
            HandleAsync(AccountEmailGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<AccountEmailWithDetailsModel>
            HandleAsync(AccountEmailGetPopulatedEmailTemplateByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<AccountEmailModel>>
            HandleAsync(AccountEmailGetAllQuery query, CancellationToken cancellationToken = default);
    }
}

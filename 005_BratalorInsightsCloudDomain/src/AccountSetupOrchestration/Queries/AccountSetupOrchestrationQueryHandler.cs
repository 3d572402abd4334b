/*
 * Answers account-setup orchestration queries by passing each one, with its cancellation token, to
 * the reader given in the constructor and returning the reader's result unchanged. The three
 * overloads cover fetching by id, fetching all of them as a paged result, and fetching the last
 * one. The handler adds no checks, caching or mapping of its own.
 */
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Queries
{
    using System.Threading;
    using System.Threading.Tasks;
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

    public class AccountSetupOrchestrationQueryHandler : IAccountSetupOrchestrationQueryHandler
    {
        /// <summary>
        /// The only dependency; every query goes through it.
        /// </summary>
        private readonly IAccountSetupOrchestrationReader accountSetupOrchestrationReader;

        public AccountSetupOrchestrationQueryHandler(IAccountSetupOrchestrationReader accountSetupOrchestrationReader)
        {
            this.accountSetupOrchestrationReader = accountSetupOrchestrationReader;
        }

        public async Task<AccountSetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, and each overload follows the same pattern.
            return await this.accountSetupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AccountSetupOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await this.accountSetupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<AccountSetupOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await this.accountSetupOrchestrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}

/*
 * Declares one asynchronous operation per setup step. Each takes an optional cancellation token
 * and returns a plain Task with no result, so a caller learns of success only when the task
 * completes without throwing. The interface does not impose any order on the calls.
 */
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure
{
    public interface ISetup
    {
        Task SetupCosmosDbAsync(CancellationToken cancellationToken = default);
        Task SetupAzureTablesAsync(CancellationToken cancellationToken = default);
        Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default);
        Task SetupAzureBlobContainersAsync(CancellationToken cancellationToken = default);
        Task SetupPhysicalProductCategoriesAsync(CancellationToken cancellationToken = default);
        Task SetupInsightsDistributorAsync(CancellationToken cancellationToken = default);
        Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default);
        Task SetupAgreementsAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// The only member named as a removal rather than a setup step, and it reports no count
        /// back, only completion.
        /// </summary>
        Task RemoveFacebookOnlyUsersAsync(CancellationToken cancellationToken = default);
    }
}

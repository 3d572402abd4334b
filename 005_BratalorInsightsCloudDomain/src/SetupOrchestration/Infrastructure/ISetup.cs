/*
 * Declares environment setup and maintenance steps as separate parameterless async operations,
 * each cancellable. They cover setting up Cosmos DB, blob containers, tables and an indexing
 * policy, and setting up administrators, programs, templates, distributors, products, option
 * groups and questionnaires. Others refresh several data sets and run migrations and copies. No
 * method returns a value, so outcomes show only through side effects or exceptions, and the
 * interface itself fixes no calling order.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure
{
  public interface ISetup
  {
    Task SetupCosmosDbAsync(CancellationToken cancellationToken = default);

    Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default);

    Task AddBlobContainersAsync(CancellationToken cancellationToken = default);

    Task AddTablesAsync(CancellationToken cancellationToken = default);

    Task SetupProgramsAsync(CancellationToken cancellationToken = default);

    Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default);

    Task SetupTextTemplatesAsync(CancellationToken cancellationToken = default);

    Task SetupDistributorsAsync(CancellationToken cancellationToken = default);

    Task SetupSoftwareProductsAsync(CancellationToken cancellationToken = default);

    Task SetupQuestionOptionGroupsAsync(CancellationToken cancellationToken = default);

    Task SetupQuestionnairesAsync(CancellationToken cancellationToken = default);

    Task AddDocumentDbIndexingPolicyAsync(CancellationToken cancellationToken = default);

    Task RefreshDistributorProductsAsync(CancellationToken cancellationToken = default);

    Task RefreshAppointmentsAsync(CancellationToken cancellationToken = default);

    Task RefreshVirtualItemsAsync(CancellationToken cancellationToken = default);

    Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default);

    Task CopyLongDescriptionsAsync(CancellationToken cancellationToken = default);

    Task MigrateCustomUrlsAsync(CancellationToken cancellationToken = default);

    Task MigrateCustomerIdsAsync(CancellationToken cancellationToken = default);

    Task GenerateWpEmailsHavingPendingInvitationsAsync(CancellationToken cancellationToken = default);
  }
}

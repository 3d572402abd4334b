/*
 * Initialization steps for the storage back ends, the root administrators and the English texts,
 * each a separate async call. The interface itself fixes no order among them.
 */
namespace Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;

public interface ISetup
{
    Task SetupCosmosDbAsync(CancellationToken cancellationToken = default);
    Task SetupAzureTablesAsync(CancellationToken cancellationToken = default);
    Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default);
    Task SetupAzureBlobContainersAsync(CancellationToken cancellationToken = default);
    Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default);
}

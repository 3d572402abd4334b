/*
 * Runs one-time provisioning steps. The store, table and container setup steps complete at once
 * with no work. Root administrators are read from configuration and created as system admins, and
 * the English texts are refreshed by starting a full English text sync orchestration.
 */
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands;
using Bratalor.Lucid.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Backend.Lucid.Common;

/// <summary>
/// One-time provisioning. The in-memory store, tables and blob containers need nothing created; the root
/// administrators (Lucid:RootAdministrators: Email, FirstName, LastName) are made system admins unless they already
/// are; English texts are refreshed by a full English text sync.
/// </summary>
public class Setup : ISetup
{
    private readonly IConfiguration configuration;
    private readonly IAdministratorCommandHandler administratorCommandHandler;
    private readonly IEnglishTextSyncOrchestrationCommandHandler englishTextSyncOrchestrationCommandHandler;

    public Setup(IConfiguration configuration, IAdministratorCommandHandler administratorCommandHandler, IEnglishTextSyncOrchestrationCommandHandler englishTextSyncOrchestrationCommandHandler)
    {
        this.configuration = configuration;
        this.administratorCommandHandler = administratorCommandHandler;
        this.englishTextSyncOrchestrationCommandHandler = englishTextSyncOrchestrationCommandHandler;
    }

    /// <summary>
    /// The in-memory store needs nothing created, so this step completes at once.
    /// </summary>
    public Task SetupCosmosDbAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupAzureTablesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupAzureBlobContainersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// Each child of the section becomes one create command; a missing section creates no one. An
    /// administrator who already exists is skipped, so setup can run again. Any other exception
    /// stops the loop, and the remaining entries are not created.
    /// </summary>
    public async Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default)
    {
        foreach (var root in configuration.GetSection("Lucid:RootAdministrators").GetChildren())
        {
            try
            {
                // The identifier is constructed empty and only the request carries the email, name
                // and role.
                await administratorCommandHandler.HandleAsync(new AdministratorCommand<AdministratorCreateRequest>(new AdministratorIdentifier(), new AdministratorCreateRequest
                {
                    Email = root["Email"],
                    Name = new PersonNameModel { FirstName = root["FirstName"], LastName = root["LastName"] },
                    Roles = new[] { AdministratorRoleEnum.LucidSystemAdmin },
                }), cancellationToken);
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }

    /// <summary>
    /// FullScan is set to true so the sync covers all English texts instead of only changes; the
    /// task completes when the handler has accepted the create command.
    /// </summary>
    public Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default) =>
        englishTextSyncOrchestrationCommandHandler.HandleAsync(new EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>>(
            new EnglishTextSyncOrchestrationIdentifier(), new OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel> { Input = new() { FullScan = true } }), cancellationToken);
}

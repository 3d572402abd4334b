/*
 * Seeds Central's first records from the "Central" configuration by sending create and add
 * commands to the domain command handlers, rather than writing storage directly. Each seeding
 * method stands alone and may run again. ForEachAsync walks one section's children in order,
 * awaits each command before the next, and skips any item whose handler raises
 * ObjectAlreadyExistsException. Any other exception ends that section at the failing item and
 * leaves the earlier items in place. The Cosmos DB, table, blob and Facebook steps finish at once
 * without doing any work.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Commands;
using Bratalor.Central.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands;
using Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Central.Common;

/// <summary>
/// One-time provisioning of Central. The in-memory store, tables and blob containers need nothing created; the rest
/// comes from the "Central" settings: RootAdministrators (Email, FirstName, LastName: made system admins),
/// InsightsDistributors (Id, Name), EmailTemplates (Id, Subject, Body) and Agreements (Id, Name, DocumentVersion, Body);
/// the physical product categories start empty. What already exists is left as it is.
/// </summary>
public class Setup : ISetup
{
    private readonly IConfiguration configuration;
    private readonly IAdministratorCommandHandler administrators;
    private readonly IPhysicalProductCategoriesCommandHandler categories;
    private readonly IChargifyInsightsDistributorCommandHandler insightsDistributors;
    private readonly IEmailTemplateCommandHandler emailTemplates;
    private readonly IAgreementCommandHandler agreements;

    public Setup(IConfiguration configuration, IAdministratorCommandHandler administrators, IPhysicalProductCategoriesCommandHandler categories,
        IChargifyInsightsDistributorCommandHandler insightsDistributors, IEmailTemplateCommandHandler emailTemplates, IAgreementCommandHandler agreements)
    {
        this.configuration = configuration;
        this.administrators = administrators;
        this.categories = categories;
        this.insightsDistributors = insightsDistributors;
        this.emailTemplates = emailTemplates;
        this.agreements = agreements;
    }

    public Task SetupCosmosDbAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupAzureTablesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupAzureBlobContainersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// Each RootAdministrators child becomes one administrator whose only role is
    /// CentralSystemAdmin; a missing Email, FirstName or LastName key passes null on. The
    /// identifier is built with no value from the settings. So whether a rerun skips an existing
    /// administrator depends on the handler raising ObjectAlreadyExistsException.
    /// </summary>
    public Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default) =>
        ForEachAsync("RootAdministrators", s => administrators.HandleAsync(new AdministratorCommand<AdministratorCreateRequest>(new AdministratorIdentifier(), new AdministratorCreateRequest
        {
            Email = s["Email"],
            PersonName = new PersonNameSummaryModel { FirstName = s["FirstName"], LastName = s["LastName"] },
            Roles = new[] { AdministratorRoleEnum.CentralSystemAdmin },
        }), cancellationToken));

    public async Task SetupPhysicalProductCategoriesAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // Creates a single empty categories record under the fixed id "1". Catching
            // ObjectAlreadyExistsException lets a second run leave the existing categories
            // untouched.
            await categories.HandleAsync(new PhysicalProductCategoriesCommand<PhysicalProductCategoriesCreateRequest>(new PhysicalProductCategoriesIdentifier("1"), new PhysicalProductCategoriesCreateRequest(), null), cancellationToken);
        }
        catch (ObjectAlreadyExistsException)
        {
        }
    }

    /// <summary>
    /// The settings Id becomes the identifier, so a rerun meets the same record, gets
    /// ObjectAlreadyExistsException and moves on.
    /// </summary>
    public Task SetupInsightsDistributorAsync(CancellationToken cancellationToken = default) =>
        ForEachAsync("InsightsDistributors", s => insightsDistributors.HandleAsync(new ChargifyInsightsDistributorCommand<ChargifyInsightsDistributorAddRequest>(
            new ChargifyInsightsDistributorIdentifier(s["Id"]), new ChargifyInsightsDistributorAddRequest { Name = s["Name"] }), cancellationToken));

    /// <summary>
    /// Templates are keyed by the settings Id, as distributors and agreements are.
    /// </summary>
    public Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default) =>
        ForEachAsync("EmailTemplates", s => emailTemplates.HandleAsync(new EmailTemplateCommand<EmailTemplateAddRequest>(
            new EmailTemplateIdentifier(s["Id"]), new EmailTemplateAddRequest { Subject = s["Subject"], Body = s["Body"] }), cancellationToken));

    /// <summary>
    /// Every field, DocumentVersion included, is read as a string.
    /// </summary>
    public Task SetupAgreementsAsync(CancellationToken cancellationToken = default) =>
        ForEachAsync("Agreements", s => agreements.HandleAsync(new AgreementCommand<AgreementAddRequest>(
            new AgreementIdentifier(s["Id"]), new AgreementAddRequest { Name = s["Name"], DocumentVersion = s["DocumentVersion"], Body = s["Body"] }, null), cancellationToken));

    /// <summary>The sign-in stand-in has no Facebook connection, so no user signs in with Facebook alone.</summary>
    public Task RemoveFacebookOnlyUsersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// The section name gets the "Central:" prefix, as in "Central:Agreements". A missing section
    /// has no children, so the loop does nothing and the call succeeds.
    /// </summary>
    private async Task ForEachAsync(string section, Func<IConfigurationSection, Task> create)
    {
        foreach (var settings in configuration.GetSection($"Central:{section}").GetChildren())
        {
            try
            {
                // Only ObjectAlreadyExistsException is swallowed, and per item, so one existing
                // record does not stop the rest of the section.
                await create(settings);
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }
}

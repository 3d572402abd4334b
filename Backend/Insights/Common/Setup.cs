using Backend.Host;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Commands;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Aggregate;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Infrastructure;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Insights.Common;

/// <summary>
/// One-time provisioning of Insights. The in-memory store, tables, blob containers and indexing need nothing created;
/// the seed data comes from the "Insights" settings, each entry its request's fields plus an Id where the request
/// keeps one: RootAdministrators, Programs, SoftwareProducts, Distributors (each under its Id, with its Products),
/// EmailTemplates, TextTemplates, QuestionOptionGroups (after the QuestionOptions that they name), Questionnaires.
/// What already exists is left as it is. English texts are refreshed by a full English text sync; the virtual items
/// refresh adds the items that stand for the special collections (VirtualItemSpecialCollections). The other refresh,
/// copy and migrate steps acted on data of earlier releases, which an in-memory store started new never holds.
/// </summary>
public class Setup : ISetup
{
    /// <summary>
    /// Read when each step runs, so every step takes the seed entries from the settings as they
    /// hold them then.
    /// </summary>
    private readonly IConfiguration configuration;
    private readonly IAdministratorCommandHandler administrators;
    private readonly IProgramCommandHandler programs;
    private readonly ISoftwareProductCommandHandler softwareProducts;
    private readonly IDistributorRepository distributors;
    private readonly IDistributorProductCommandHandler distributorProducts;
    private readonly IEmailTemplateCommandHandler emailTemplates;
    private readonly ITextTemplateCommandHandler textTemplates;
    private readonly IQuestionOptionCommandHandler questionOptions;
    private readonly IQuestionOptionGroupCommandHandler questionOptionGroups;
    private readonly IQuestionnaireCommandHandler questionnaires;
    private readonly IEnglishTextSyncOrchestrationCommandHandler englishTextSync;
    private readonly IVirtualItemRepository virtualItems;
    private readonly InsightsStore store;

    public Setup(IConfiguration configuration, IAdministratorCommandHandler administrators, IProgramCommandHandler programs, ISoftwareProductCommandHandler softwareProducts,
        IDistributorRepository distributors, IDistributorProductCommandHandler distributorProducts, IEmailTemplateCommandHandler emailTemplates, ITextTemplateCommandHandler textTemplates,
        IQuestionOptionCommandHandler questionOptions, IQuestionOptionGroupCommandHandler questionOptionGroups, IQuestionnaireCommandHandler questionnaires,
        IEnglishTextSyncOrchestrationCommandHandler englishTextSync, IVirtualItemRepository virtualItems, InsightsStore store)
    {
        this.configuration = configuration;
        this.administrators = administrators;
        this.programs = programs;
        this.softwareProducts = softwareProducts;
        this.distributors = distributors;
        this.distributorProducts = distributorProducts;
        this.emailTemplates = emailTemplates;
        this.textTemplates = textTemplates;
        this.questionOptions = questionOptions;
        this.questionOptionGroups = questionOptionGroups;
        this.questionnaires = questionnaires;
        this.englishTextSync = englishTextSync;
        this.virtualItems = virtualItems;
        this.store = store;
    }

    public Task SetupCosmosDbAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddBlobContainersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddTablesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddDocumentDbIndexingPolicyAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// Unlike the other steps, the entry's Id is never used here: each administrator is built with
    /// a fresh AdministratorIdentifier. A second run therefore depends on the create handler to
    /// refuse a repeat. If the handler raises ObjectAlreadyExistsException, the entry is passed
    /// over.
    /// </summary>
    public Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<AdministratorCreateRequest>("RootAdministrators", (id, r) => administrators.HandleAsync(new AdministratorCommand<AdministratorCreateRequest>(new AdministratorIdentifier(), r, null), cancellationToken));

    /// <summary>
    /// The entry's Id becomes the program's id, so a second run brings back the same ids. An
    /// ObjectAlreadyExistsException from the handler then skips the entry. The same holds for the
    /// steps below that pass the Id.
    /// </summary>
    public Task SetupProgramsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<ProgramAddRequest>("Programs", (id, r) => programs.HandleAsync(new ProgramCommand<ProgramAddRequest>(new ProgramIdentifier(id), r, null), cancellationToken));

    public Task SetupSoftwareProductsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<SoftwareProductAddRequest>("SoftwareProducts", (id, r) => softwareProducts.HandleAsync(new SoftwareProductCommand<SoftwareProductAddRequest>(new SoftwareProductIdentifier(id), r, null), cancellationToken));

    // Stored as the create handler stores it, but under the entry's Id, which Insights:Jalreza:DistributorId names; its
    // products are made by their own create handler once the distributor is new.
    public Task SetupDistributorsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<DistributorCreateRequest>("Distributors", async (id, r) =>
        {
            // This goes to the repository, not a create handler, so the seeded Id is kept. If the
            // distributor is already there, the exception leaves this lambda before the product
            // loop. The products of an existing distributor are then neither added again nor
            // updated.
            await distributors.InsertAsync(new DistributorAggregate(new DistributorIdentifier(id), r), r, null, cancellationToken);
            // The entry is looked up again by Id to reach its Products, and Single throws when two
            // Distributors entries share that Id. An ObjectAlreadyExistsException from one product
            // ends the loop in AddAllAsync's catch, so the products listed after it are skipped.
            foreach (var product in configuration.GetSection("Insights:Distributors").GetChildren().Single(d => d["Id"] == id).GetSection("Products").GetChildren())
                await distributorProducts.HandleAsync(new DistributorProductCommand<DistributorProductCreateRequest>(new DistributorProductIdentifier(id, null), product.Get<DistributorProductCreateRequest>(), null), cancellationToken);
        });

    public Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<EmailTemplateAddRequest>("EmailTemplates", (id, r) => emailTemplates.HandleAsync(new EmailTemplateCommand<EmailTemplateAddRequest>(new EmailTemplateIdentifier(id), r), cancellationToken));

    public Task SetupTextTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<TextTemplateAddRequest>("TextTemplates", (id, r) => textTemplates.HandleAsync(new TextTemplateCommand<TextTemplateAddRequest>(new TextTemplateIdentifier(id), r), cancellationToken));

    public async Task SetupQuestionOptionGroupsAsync(CancellationToken cancellationToken = default)
    {
        // Options go first because the groups added next name them. Both pass their store
        // collection, so on a rerun an entry whose id is stored is skipped without calling the
        // handler.
        await AddAllAsync<QuestionOptionAddRequest>("QuestionOptions", (id, r) => questionOptions.HandleAsync(new QuestionOptionCommand<QuestionOptionAddRequest>(new QuestionOptionIdentifier(id), r, null), cancellationToken), "QuestionOptions");
        await AddAllAsync<QuestionOptionGroupAddRequest>("QuestionOptionGroups", (id, r) => questionOptionGroups.HandleAsync(new QuestionOptionGroupCommand<QuestionOptionGroupAddRequest>(new QuestionOptionGroupIdentifier(id), r, null), cancellationToken), "QuestionOptionGroups");
    }

    public Task SetupQuestionnairesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<QuestionnaireAddRequest>("Questionnaires", (id, r) => questionnaires.HandleAsync(new QuestionnaireCommand<QuestionnaireAddRequest>(new QuestionnaireIdentifier(id), r, null), cancellationToken));

    /// <summary>
    /// FullScan asks for every English text, not only changed ones. Nothing here checks for an
    /// earlier sync, so each run of this step hands the handler a new command.
    /// </summary>
    public Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default) =>
        englishTextSync.HandleAsync(new EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>>(
            new EnglishTextSyncOrchestrationIdentifier(), new OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel> { Input = new() { FullScan = true } }), cancellationToken);

    public Task RefreshDistributorProductsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task RefreshAppointmentsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    // Stored as the create handler stores an item, but under the VirtualItemId that the special collection names.
    public async Task RefreshVirtualItemsAsync(CancellationToken cancellationToken = default)
    {
        foreach (var settings in configuration.GetSection("Insights:VirtualItemSpecialCollections").GetChildren())
        {
            // Only ObjectAlreadyExistsException is swallowed. An item already under that id keeps
            // its stored Name, so renaming it in the settings has no effect here. Any other error
            // stops the remaining collections.
            try
            {
                var request = new VirtualItemCreateRequest { Name = settings["Name"] };
                await virtualItems.InsertAsync(new VirtualItemAggregate(new VirtualItemIdentifier(settings["VirtualItemId"]), request), request, null, cancellationToken);
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }

    public Task CopyLongDescriptionsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task MigrateCustomUrlsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task MigrateCustomerIdsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task GenerateWpEmailsHavingPendingInvitationsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    // Where the add handler refuses a name in use before it finds the id taken, the collection is given: an entry whose
    // id it holds already is passed over.
    private async Task AddAllAsync<TRequest>(string section, Func<string, TRequest, Task> add, string collection = null)
    {
        // Reads the entries of Insights:{section}, e.g. Insights:Programs, in the order the
        // settings list them. A missing section has no children, so the step adds nothing.
        foreach (var settings in configuration.GetSection($"Insights:{section}").GetChildren())
        {
            // The store key is the collection and the Id joined by a slash, e.g.
            // QuestionOptions/12.
            if (collection != null && store.Get($"{collection}/{settings["Id"]}") != null)
                continue;
            try
            {
                // The whole entry binds to the request, Id included where the request has one. Any
                // exception other than ObjectAlreadyExistsException ends the step, and the entries
                // after it are not added.
                await add(settings["Id"], settings.Get<TRequest>());
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }
}

using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.EnglishTextSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Commands;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.TextTemplate.Commands.Requests;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Backend.Insights.Common;

/// <summary>
/// One-time provisioning of Insights. The in-memory store, tables, blob containers and indexing need nothing created;
/// the seed data comes from the "Insights" settings, each entry its request's fields plus an Id where the request
/// keeps one: RootAdministrators, Programs, SoftwareProducts, Distributors, EmailTemplates, TextTemplates,
/// QuestionOptionGroups, Questionnaires. What already exists is left as it is. English texts are refreshed by a full
/// English text sync. The other refresh, copy and migrate steps acted on data of earlier releases, which an
/// in-memory store started new never holds.
/// </summary>
public class Setup : ISetup
{
    private readonly IConfiguration configuration;
    private readonly IAdministratorCommandHandler administrators;
    private readonly IProgramCommandHandler programs;
    private readonly ISoftwareProductCommandHandler softwareProducts;
    private readonly IDistributorCommandHandler distributors;
    private readonly IEmailTemplateCommandHandler emailTemplates;
    private readonly ITextTemplateCommandHandler textTemplates;
    private readonly IQuestionOptionGroupCommandHandler questionOptionGroups;
    private readonly IQuestionnaireCommandHandler questionnaires;
    private readonly IEnglishTextSyncOrchestrationCommandHandler englishTextSync;

    public Setup(IConfiguration configuration, IAdministratorCommandHandler administrators, IProgramCommandHandler programs, ISoftwareProductCommandHandler softwareProducts,
        IDistributorCommandHandler distributors, IEmailTemplateCommandHandler emailTemplates, ITextTemplateCommandHandler textTemplates,
        IQuestionOptionGroupCommandHandler questionOptionGroups, IQuestionnaireCommandHandler questionnaires, IEnglishTextSyncOrchestrationCommandHandler englishTextSync)
    {
        this.configuration = configuration;
        this.administrators = administrators;
        this.programs = programs;
        this.softwareProducts = softwareProducts;
        this.distributors = distributors;
        this.emailTemplates = emailTemplates;
        this.textTemplates = textTemplates;
        this.questionOptionGroups = questionOptionGroups;
        this.questionnaires = questionnaires;
        this.englishTextSync = englishTextSync;
    }

    public Task SetupCosmosDbAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddBlobContainersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddTablesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddDocumentDbIndexingPolicyAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<AdministratorCreateRequest>("RootAdministrators", (id, r) => administrators.HandleAsync(new AdministratorCommand<AdministratorCreateRequest>(new AdministratorIdentifier(), r, null), cancellationToken));

    public Task SetupProgramsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<ProgramAddRequest>("Programs", (id, r) => programs.HandleAsync(new ProgramCommand<ProgramAddRequest>(new ProgramIdentifier(id), r, null), cancellationToken));

    public Task SetupSoftwareProductsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<SoftwareProductAddRequest>("SoftwareProducts", (id, r) => softwareProducts.HandleAsync(new SoftwareProductCommand<SoftwareProductAddRequest>(new SoftwareProductIdentifier(id), r, null), cancellationToken));

    public Task SetupDistributorsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<DistributorCreateRequest>("Distributors", (id, r) => distributors.HandleAsync(new DistributorCommand<DistributorCreateRequest>(new DistributorIdentifier(), r, null), cancellationToken));

    public Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<EmailTemplateAddRequest>("EmailTemplates", (id, r) => emailTemplates.HandleAsync(new EmailTemplateCommand<EmailTemplateAddRequest>(new EmailTemplateIdentifier(id), r), cancellationToken));

    public Task SetupTextTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<TextTemplateAddRequest>("TextTemplates", (id, r) => textTemplates.HandleAsync(new TextTemplateCommand<TextTemplateAddRequest>(new TextTemplateIdentifier(id), r), cancellationToken));

    public Task SetupQuestionOptionGroupsAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<QuestionOptionGroupAddRequest>("QuestionOptionGroups", (id, r) => questionOptionGroups.HandleAsync(new QuestionOptionGroupCommand<QuestionOptionGroupAddRequest>(new QuestionOptionGroupIdentifier(id), r, null), cancellationToken));

    public Task SetupQuestionnairesAsync(CancellationToken cancellationToken = default) =>
        AddAllAsync<QuestionnaireAddRequest>("Questionnaires", (id, r) => questionnaires.HandleAsync(new QuestionnaireCommand<QuestionnaireAddRequest>(new QuestionnaireIdentifier(id), r, null), cancellationToken));

    public Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default) =>
        englishTextSync.HandleAsync(new EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>>(
            new EnglishTextSyncOrchestrationIdentifier(), new OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel> { Input = new() { FullScan = true } }), cancellationToken);

    public Task RefreshDistributorProductsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task RefreshAppointmentsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task RefreshVirtualItemsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task CopyLongDescriptionsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task MigrateCustomUrlsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task MigrateCustomerIdsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task GenerateWpEmailsHavingPendingInvitationsAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    private async Task AddAllAsync<TRequest>(string section, Func<string, TRequest, Task> add)
    {
        foreach (var settings in configuration.GetSection($"Insights:{section}").GetChildren())
        {
            try
            {
                await add(settings["Id"], settings.Get<TRequest>());
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }
}

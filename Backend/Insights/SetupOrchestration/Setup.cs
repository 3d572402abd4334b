using Bratalor.Insights.Cloud.Domain.Administrator.Commands;
using Bratalor.Insights.Cloud.Domain.Administrator.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;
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

namespace Backend.Insights.SetupOrchestration;

/// <summary>
/// One-time provisioning of Insights. The in-memory store, tables, blob containers and indexes need nothing created;
/// seed data comes from the "Insights" settings RootAdministrators (Email, FirstName, LastName: made system admins),
/// Programs, EmailTemplates, TextTemplates, Distributors, SoftwareProducts, QuestionOptionGroups and Questionnaires
/// (each entry an Id and the fields of that area's add request); what already exists is left as it is. English texts
/// are refreshed by a full English text sync. The other refresh and migration steps fixed data of the hosted store
/// and are refused.
/// </summary>
public class Setup : ISetup
{
    private readonly IConfiguration configuration;
    private readonly IAdministratorCommandHandler administrators;
    private readonly IProgramCommandHandler programs;
    private readonly IEmailTemplateCommandHandler emailTemplates;
    private readonly ITextTemplateCommandHandler textTemplates;
    private readonly IDistributorCommandHandler distributors;
    private readonly ISoftwareProductCommandHandler softwareProducts;
    private readonly IQuestionOptionGroupCommandHandler questionOptionGroups;
    private readonly IQuestionnaireCommandHandler questionnaires;
    private readonly IEnglishTextSyncOrchestrationCommandHandler englishTextSync;

    public Setup(IConfiguration configuration, IAdministratorCommandHandler administrators, IProgramCommandHandler programs, IEmailTemplateCommandHandler emailTemplates,
        ITextTemplateCommandHandler textTemplates, IDistributorCommandHandler distributors, ISoftwareProductCommandHandler softwareProducts,
        IQuestionOptionGroupCommandHandler questionOptionGroups, IQuestionnaireCommandHandler questionnaires, IEnglishTextSyncOrchestrationCommandHandler englishTextSync)
    {
        this.configuration = configuration;
        this.administrators = administrators;
        this.programs = programs;
        this.emailTemplates = emailTemplates;
        this.textTemplates = textTemplates;
        this.distributors = distributors;
        this.softwareProducts = softwareProducts;
        this.questionOptionGroups = questionOptionGroups;
        this.questionnaires = questionnaires;
        this.englishTextSync = englishTextSync;
    }

    public Task SetupCosmosDbAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddBlobContainersAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddTablesAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task AddDocumentDbIndexingPolicyAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SetupRootAdministratorsAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<AdministratorCreateRequest>("RootAdministrators", (s, _) => administrators.HandleAsync(new AdministratorCommand<AdministratorCreateRequest>(new AdministratorIdentifier(), new AdministratorCreateRequest
        {
            Email = s["Email"],
            PersonName = new PersonNameModel { FirstName = s["FirstName"], LastName = s["LastName"] },
            Roles = new[] { AdministratorRoleEnum.InsightsSystemAdmin },
        }, null), cancellationToken));

    public Task SetupProgramsAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<ProgramAddRequest>("Programs", (s, r) => programs.HandleAsync(new ProgramCommand<ProgramAddRequest>(new ProgramIdentifier(s["Id"]), r, null), cancellationToken));

    public Task SetupEmailTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<EmailTemplateAddRequest>("EmailTemplates", (s, r) => emailTemplates.HandleAsync(new EmailTemplateCommand<EmailTemplateAddRequest>(new EmailTemplateIdentifier(s["Id"]), r), cancellationToken));

    public Task SetupTextTemplatesAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<TextTemplateAddRequest>("TextTemplates", (s, r) => textTemplates.HandleAsync(new TextTemplateCommand<TextTemplateAddRequest>(new TextTemplateIdentifier(s["Id"]), r), cancellationToken));

    public Task SetupDistributorsAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<DistributorCreateRequest>("Distributors", (_, r) => distributors.HandleAsync(new DistributorCommand<DistributorCreateRequest>(new DistributorIdentifier(), r, null), cancellationToken));

    public Task SetupSoftwareProductsAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<SoftwareProductAddRequest>("SoftwareProducts", (s, r) => softwareProducts.HandleAsync(new SoftwareProductCommand<SoftwareProductAddRequest>(new SoftwareProductIdentifier(s["Id"]), r, null), cancellationToken));

    public Task SetupQuestionOptionGroupsAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<QuestionOptionGroupAddRequest>("QuestionOptionGroups", (s, r) => questionOptionGroups.HandleAsync(new QuestionOptionGroupCommand<QuestionOptionGroupAddRequest>(new QuestionOptionGroupIdentifier(s["Id"]), r, null), cancellationToken));

    public Task SetupQuestionnairesAsync(CancellationToken cancellationToken = default) =>
        AddEachAsync<QuestionnaireAddRequest>("Questionnaires", (s, r) => questionnaires.HandleAsync(new QuestionnaireCommand<QuestionnaireAddRequest>(new QuestionnaireIdentifier(s["Id"]), r, null), cancellationToken));

    public Task RefreshEnglishTextsAsync(CancellationToken cancellationToken = default) =>
        englishTextSync.HandleAsync(new EnglishTextSyncOrchestrationCommand<OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel>>(
            new EnglishTextSyncOrchestrationIdentifier(), new OrchestrationCreateRequest<EnglishTextSyncOrchestrationCreateInputModel> { Input = new() { FullScan = true } }), cancellationToken);

    public Task RefreshDistributorProductsAsync(CancellationToken cancellationToken = default) => Refused(nameof(RefreshDistributorProductsAsync));

    public Task RefreshAppointmentsAsync(CancellationToken cancellationToken = default) => Refused(nameof(RefreshAppointmentsAsync));

    public Task RefreshVirtualItemsAsync(CancellationToken cancellationToken = default) => Refused(nameof(RefreshVirtualItemsAsync));

    public Task CopyLongDescriptionsAsync(CancellationToken cancellationToken = default) => Refused(nameof(CopyLongDescriptionsAsync));

    public Task MigrateCustomUrlsAsync(CancellationToken cancellationToken = default) => Refused(nameof(MigrateCustomUrlsAsync));

    public Task MigrateCustomerIdsAsync(CancellationToken cancellationToken = default) => Refused(nameof(MigrateCustomerIdsAsync));

    public Task GenerateWpEmailsHavingPendingInvitationsAsync(CancellationToken cancellationToken = default) => Refused(nameof(GenerateWpEmailsHavingPendingInvitationsAsync));

    private static Task Refused(string step) => Task.FromException(new NotSupportedException($"{step[..^5]} is a data fix of the hosted store; it does not run here."));

    private async Task AddEachAsync<TRequest>(string section, Func<IConfigurationSection, TRequest, Task> add)
    {
        foreach (var item in configuration.GetSection($"Insights:{section}").GetChildren())
        {
            try
            {
                await add(item, item.Get<TRequest>());
            }
            catch (ObjectAlreadyExistsException)
            {
            }
        }
    }
}

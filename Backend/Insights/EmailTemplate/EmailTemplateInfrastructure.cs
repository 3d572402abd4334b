using Backend.Host;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Insights.Cloud.Domain.EmailTemplate.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.EmailTemplate;

public class EmailTemplateReader : IEmailTemplateReader
{
    private readonly InsightsStore store;

    public EmailTemplateReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<EmailTemplateModel>(store, query));

    public Task<EmailTemplateModel> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.GetVersion<EmailTemplateModel>(store, query));

    public Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Find<EmailTemplateModel>(store, query));
}

public class EmailTemplateRepository : VersionedRepository<EmailTemplateIdentifier, EmailTemplateAggregate, EmailTemplateModel>, IEmailTemplateRepository
{
    public EmailTemplateRepository(InsightsStore store)
        : base(store)
    {
    }
}

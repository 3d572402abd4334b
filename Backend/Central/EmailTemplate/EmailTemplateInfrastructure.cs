using Bratalor.Central.Cloud.Domain.EmailTemplate.Aggregate;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Commands;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Infrastructure;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Models;
using Bratalor.Central.Cloud.Domain.EmailTemplate.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.EmailTemplate;

/// <summary>Stores templates, and a copy of each version at EmailTemplates/{id}/Versions/{version} for versioned reads.</summary>
public class EmailTemplateRepository : AggregateRepository<EmailTemplateIdentifier, EmailTemplateAggregate, EmailTemplateModel>, IEmailTemplateRepository
{
    public EmailTemplateRepository(CentralStore store)
        : base(store)
    {
    }

    public override async Task<EmailTemplateModel> InsertAsync(EmailTemplateAggregate aggregate, string createdByUserId = null, DateTime? _OccurredOn = null,
        string eventId = null, DateTime? eventDate = null, CancellationToken cancellationToken = default) =>
        KeepVersion(await base.InsertAsync(aggregate, createdByUserId, _OccurredOn, eventId, eventDate, cancellationToken));

    public override async Task<EmailTemplateModel> UpdateAsync(AggregateWithMetadata<EmailTemplateAggregate> aggregateWithMetadata, string userId = null,
        DateTime? _OccurredOn = null, CancellationToken cancellationToken = default) =>
        KeepVersion(await base.UpdateAsync(aggregateWithMetadata, userId, _OccurredOn, cancellationToken));

    private EmailTemplateModel KeepVersion(EmailTemplateModel model)
    {
        var document = Store.Get($"EmailTemplates/{model.Id}");
        Store.Insert($"EmailTemplates/{model.Id}/Versions/{document.AggregateInfo.Version}", document.Content, document.AggregateInfo.LastModifiedByUserId);
        return model;
    }
}

public class EmailTemplateReader : IEmailTemplateReader
{
    private readonly CentralStore store;

    public EmailTemplateReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.GetOrNull<EmailTemplateModel>(store, query));

    /// <summary>The template as it stood at that version (its AggregateInfo that of the version).</summary>
    public Task<EmailTemplateModel?> HandleAsync(EmailTemplateGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
    {
        var model = CentralPage.GetOrNull<EmailTemplateModel>(store, query);
        if (model != null) model.Id = query.Id;
        return Task.FromResult(model);
    }

    /// <summary>Archived: equal; BlobModifiedOnOrAfter: last modified on or after.</summary>
    public Task<PagedResult<EmailTemplateModel>> HandleAsync(EmailTemplateGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<EmailTemplateModel>(store, query,
            m => query.BlobModifiedOnOrAfter == null || m.AggregateInfo.LastModifiedDate >= query.BlobModifiedOnOrAfter, null, "BlobModifiedOnOrAfter"));
}

/*
 * Serves questionnaire queries and storage over the shared InsightsStore. Besides by-id and list
 * reads, the reader answers a versioned read through Versions.Get and an existence check made
 * directly against the store. The repository derives from VersionedRepository rather than
 * AggregateRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Questionnaire;

public class QuestionnaireReader : IQuestionnaireReader
{
    private readonly InsightsStore store;

    public QuestionnaireReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<QuestionnaireModel>(store, query));

    public Task<PagedResult<QuestionnaireModel>> HandleAsync(QuestionnaireGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<QuestionnaireModel>(store, query));

    /// <summary>
    /// The query carries both id and version, and Versions.Get resolves it against the same store
    /// that the plain by-id read uses.
    /// </summary>
    public Task<QuestionnaireModel> HandleAsync(QuestionnaireGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<QuestionnaireModel>(store, query));

    /// <summary>
    /// True only when the store holds a document at the query's identifier path; no model is
    /// deserialized for the check.
    /// </summary>
    public Task<bool> HandleAsync(QuestionnaireGetExistByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(store.Get(IdentifierPath.Of(query)) != null);
}

public class QuestionnaireRepository : VersionedRepository<QuestionnaireIdentifier, QuestionnaireAggregate, QuestionnaireModel>, IQuestionnaireRepository
{
    public QuestionnaireRepository(InsightsStore store)
        : base(store)
    {
    }
}

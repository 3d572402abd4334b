/*
 * Serves questionnaire result queries and storage over the shared InsightsStore, with a versioned
 * repository and a versioned read alongside by-id and list reads. The summaries query reuses
 * InsightsRead.Summaries to list lightweight summaries of one account's results, filtered by blob
 * modification date and paged by an offset token.
 */
using Backend.Host;
using Backend.Insights.Common;
using Backend.Insights.Orchestration;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.QuestionnaireResult;

public class QuestionnaireResultReader : IQuestionnaireResultReader
{
    private readonly InsightsStore store;

    public QuestionnaireResultReader(InsightsStore store)
    {
        this.store = store;
    }

    public Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<QuestionnaireResultModel>(store, query));

    public Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdAndVersionQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(Versions.Get<QuestionnaireResultModel>(store, query));

    public Task<PagedResult<QuestionnaireResultModel>> HandleAsync(QuestionnaireResultGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsReading.Find<QuestionnaireResultModel>(store, query));

    /// <summary>
    /// The trailing slash in the prefix stops account 7 from also matching Accounts/70/. A result
    /// stored at Accounts/7/Clients/3/QuestionnaireResults/12 yields AccountId 7 and ClientId 3,
    /// and BlobModifiedOnOrAfter is inclusive. With no MaxItemCount a page holds 100 items, and the
    /// next token is the offset, such as "100".
    /// </summary>
    public Task<PagedResult<QuestionnaireResultBlobSummaryModel>> HandleAsync(QuestionnaireResultGetAllSummariesFromAccountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(InsightsRead.Summaries<QuestionnaireResultBlobSummaryModel>(store, $"Accounts/{query.AccountId}/", query.BlobModifiedOnOrAfter, query.PageParameters, "QuestionnaireResults"));
}

public class QuestionnaireResultRepository : VersionedRepository<QuestionnaireResultIdentifier, QuestionnaireResultAggregate, QuestionnaireResultModel>, IQuestionnaireResultRepository
{
    public QuestionnaireResultRepository(InsightsStore store)
        : base(store)
    {
    }
}

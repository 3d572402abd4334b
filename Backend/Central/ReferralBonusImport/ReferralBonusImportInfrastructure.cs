/*
 * Persists and reads referral bonus import records in Central's document store. The repository
 * takes all of its storage behaviour from the generic AggregateRepository over CentralStore. The
 * reader answers a by-id query through QueryFilter.GetById and a list query through
 * CentralPage.Find, which runs the store's convention filter on the query and then pages the
 * result.
 */
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Aggregate;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.ReferralBonusImport;

public class ReferralBonusImportRepository : AggregateRepository<ReferralBonusImportIdentifier, ReferralBonusImportAggregate, ReferralBonusImportModel>, IReferralBonusImportRepository
{
    public ReferralBonusImportRepository(CentralStore store)
        : base(store)
    {
    }
}

public class ReferralBonusImportReader : IReferralBonusImportReader
{
    private readonly CentralStore store;

    public ReferralBonusImportReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<ReferralBonusImportModel> HandleAsync(ReferralBonusImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<ReferralBonusImportModel>(store, query));

    /// <summary>
    /// No where test, order or own fields are given, so every query field is left to the convention
    /// filter and no sorting follows it.
    /// </summary>
    public Task<PagedResult<ReferralBonusImportModel>> HandleAsync(ReferralBonusImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<ReferralBonusImportModel>(store, query));
}

/*
 * Saves payment plan imports through the generic aggregate repository and answers their queries
 * from CentralStore. Get-by-id goes through QueryFilter.GetById and paged get-all through
 * CentralPage.Find. Both are computed synchronously and returned as completed tasks.
 */
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Aggregate;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.PaymentPlanImport;

public class PaymentPlanImportRepository : AggregateRepository<PaymentPlanImportIdentifier, PaymentPlanImportAggregate, PaymentPlanImportModel>, IPaymentPlanImportRepository
{
    public PaymentPlanImportRepository(CentralStore store)
        : base(store)
    {
    }
}

public class PaymentPlanImportReader : IPaymentPlanImportReader
{
    private readonly CentralStore store;

    public PaymentPlanImportReader(CentralStore store)
    {
        this.store = store;
    }

    /// <summary>
    /// The return type is non-nullable; the lookup follows the same QueryFilter.GetById path as the
    /// other get-by-id readers.
    /// </summary>
    public Task<PaymentPlanImportModel> HandleAsync(PaymentPlanImportGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<PaymentPlanImportModel>(store, query));

    /// <summary>
    /// Passes no predicate or ordering, so the query is handled by CentralPage.Find on its own.
    /// </summary>
    public Task<PagedResult<PaymentPlanImportModel>> HandleAsync(PaymentPlanImportGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<PaymentPlanImportModel>(store, query));
}

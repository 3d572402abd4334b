/*
 * Stores registrations and answers registration queries from Central's document store. The list
 * and count queries share one filter. CentralPage loads the collection through the store's
 * convention filter with the eight fields named in Own cleared, and Matches then tests those
 * fields against each model in memory. The list is sorted newest first by creation date and then
 * paged, while the count uses the same filtered set unpaged.
 */
using Bratalor.Central.Cloud.Domain.Registration.Aggregate;
using Bratalor.Central.Cloud.Domain.Registration.Commands;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Registration.Queries;
using Backend.Central.SetupOrchestration;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Backend.Central.Registration;

public class RegistrationRepository : AggregateRepository<RegistrationIdentifier, RegistrationAggregate, RegistrationModel, IRegistrationRequest>, IRegistrationRepository
{
    public RegistrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class RegistrationReader : IRegistrationReader
{
    private readonly CentralStore store;

    public RegistrationReader(CentralStore store)
    {
        this.store = store;
    }

    public Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<RegistrationModel>(store, query));

    public Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(CentralPage.Find<RegistrationModel>(store, query, m => Matches(query, m),
            ms => ms.OrderByDescending(m => m.AggregateInfo.CreatedDate), Own));

    /// <summary>
    /// The query properties that Matches tests itself. CentralPage nulls them on its copy of the
    /// query so that the convention filter ignores them. A field added to Matches needs its name
    /// here as well.
    /// </summary>
    private static readonly string[] Own = { "Completed", "ProcessInfoStatus", "ProcessInfoCustomerId", "HasReferral", "HasReferralCustomerId", "HasReferralCode", "HasPaymentTokenError", "PlanSoftwareProductId" };

    /// <summary>
    /// The count passes the same Own names and Matches to the inner query, so it agrees with the
    /// list's total, which is counted before paging.
    /// </summary>
    public Task<IntWithContinuationTokenResultModel> HandleAsync(RegistrationGetCountQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(new IntWithContinuationTokenResultModel { Value = CentralPage.Models<RegistrationModel>(store, query.Query, Own).Count(m => Matches(query.Query, m)) });

    /// <summary>
    /// A null query field sets no constraint. Completed is true only for status Completed. For
    /// example, Completed = false also matches a model with no ProcessInfo, because null ==
    /// Completed is false. Each Has* flag treats null and empty strings alike as absent.
    /// </summary>
    private static bool Matches(RegistrationGetAllQuery query, RegistrationModel m) =>
        (query.Completed == null || (m.ProcessInfo?.Status == ProcessStatusEnum.Completed) == query.Completed)
        && (query.ProcessInfoStatus == null || m.ProcessInfo?.Status == query.ProcessInfoStatus)
        && (query.ProcessInfoCustomerId == null || m.ProcessInfo?.CustomerId == query.ProcessInfoCustomerId)
        && (query.HasReferral == null || (m.Referral != null) == query.HasReferral)
        && (query.HasReferralCustomerId == null || !string.IsNullOrEmpty(m.Referral?.CustomerId) == query.HasReferralCustomerId)
        && (query.HasReferralCode == null || !string.IsNullOrEmpty(m.Referral?.ReferralCode) == query.HasReferralCode)
        && (query.HasPaymentTokenError == null || !string.IsNullOrEmpty(m.PaymentTokenError) == query.HasPaymentTokenError)
        && (query.PlanSoftwareProductId == null || m.Plan?.SoftwareProduct?.Id == query.PlanSoftwareProductId);
}

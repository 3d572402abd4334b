using ZettaVision.CloudCore.Domain.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Aggregate;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Infrastructure;

/// <summary>
///     The contract that represents the interface of how to interact with model storage with its status state
/// </summary>
public interface
    ISubscriptionServiceCreditNetSuiteImportRepository : IWithStatus<SubscriptionServiceCreditNetSuiteImportStatusEnum>,
    IAggregateRepository<SubscriptionServiceCreditNetSuiteImportIdentifier, SubscriptionServiceCreditNetSuiteImportAggregate, SubscriptionServiceCreditNetSuiteImportModel>
{
    /// <summary>Inserts with the token passed by name as <c>token</c>.</summary>
    Task<SubscriptionServiceCreditNetSuiteImportModel> InsertAsync(SubscriptionServiceCreditNetSuiteImportAggregate aggregate, string createdByUserId = null, CancellationToken token = default);

    /// <summary>Updates with the token passed by name as <c>token</c>.</summary>
    Task<SubscriptionServiceCreditNetSuiteImportModel> UpdateAsync(AggregateWithMetadata<SubscriptionServiceCreditNetSuiteImportAggregate> aggregateWithMetadata, string userId = null, CancellationToken token = default);
}

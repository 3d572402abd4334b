/*
 * Two thin adapters tie this orchestration's identifier and model types to Central's document
 * store: a repository and a reader over the same CentralStore. Both leave all their behaviour to
 * the generic OrchestrationRepository and OrchestrationReader bases.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.SubscriptionServiceCreditNetSuiteImportOrchestration;

/// <summary>
/// Adds no members; it serves the domain's repository interface with the shared orchestration base
/// bound to Central's store.
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportOrchestrationRepository : OrchestrationRepository<SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier, SubscriptionServiceCreditNetSuiteImportOrchestrationModel>, ISubscriptionServiceCreditNetSuiteImportOrchestrationRepository
{
    public SubscriptionServiceCreditNetSuiteImportOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Adds no members; it serves the reader interface over the same store that the repository above
/// uses.
/// </summary>
public class SubscriptionServiceCreditNetSuiteImportOrchestrationReader : OrchestrationReader<SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier, SubscriptionServiceCreditNetSuiteImportOrchestrationModel>, ISubscriptionServiceCreditNetSuiteImportOrchestrationReader
{
    public SubscriptionServiceCreditNetSuiteImportOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

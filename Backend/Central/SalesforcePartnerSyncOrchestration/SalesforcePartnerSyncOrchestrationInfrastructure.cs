/*
 * Connects the Salesforce partner sync orchestration's repository and reader interfaces to
 * Central's document store. Neither class adds any code. Each passes the CentralStore to its
 * generic orchestration base, which does all storage and reading for models keyed by
 * SalesforcePartnerSyncOrchestrationIdentifier.
 */
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.SalesforcePartnerSyncOrchestration;

public class SalesforcePartnerSyncOrchestrationRepository : OrchestrationRepository<SalesforcePartnerSyncOrchestrationIdentifier, SalesforcePartnerSyncOrchestrationModel>, ISalesforcePartnerSyncOrchestrationRepository
{
    public SalesforcePartnerSyncOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SalesforcePartnerSyncOrchestrationReader : OrchestrationReader<SalesforcePartnerSyncOrchestrationIdentifier, SalesforcePartnerSyncOrchestrationModel>, ISalesforcePartnerSyncOrchestrationReader
{
    public SalesforcePartnerSyncOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

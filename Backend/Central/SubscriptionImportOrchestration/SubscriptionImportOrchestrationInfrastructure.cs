/*
 * Connects the subscription import orchestration's repository and reader interfaces to Central's
 * document store through the generic orchestration bases, which hold all the behaviour. The ids
 * each orchestration has already processed are not kept in these models;
 * AlreadyProcessedSubscriptionIds keeps them in documents of their own.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.SubscriptionImportOrchestration;

public class SubscriptionImportOrchestrationRepository : OrchestrationRepository<SubscriptionImportOrchestrationIdentifier, SubscriptionImportOrchestrationModel>, ISubscriptionImportOrchestrationRepository
{
    public SubscriptionImportOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SubscriptionImportOrchestrationReader : OrchestrationReader<SubscriptionImportOrchestrationIdentifier, SubscriptionImportOrchestrationModel>, ISubscriptionImportOrchestrationReader
{
    public SubscriptionImportOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

/*
 * Reads and stores orchestration records of this kind by inheriting shared generic bases over the
 * Insights store. The identifier type decides which collection the records live in. The reader
 * removes each record's history unless a single record is asked for with history.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.Auth0EmailSyncOrchestration;

/// <summary>
/// Lookup by id, reversed listing and latest-record retrieval all come from the shared
/// orchestration reader; none of them is overridden here.
/// </summary>
public class Auth0EmailSyncOrchestrationReader : InsightsOrchestrationReader<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>, IAuth0EmailSyncOrchestrationReader
{
    public Auth0EmailSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Saving and loading come from the generic orchestration repository over the same store.
/// </summary>
public class Auth0EmailSyncOrchestrationRepository : OrchestrationRepository<Auth0EmailSyncOrchestrationIdentifier, Auth0EmailSyncOrchestrationModel>, IAuth0EmailSyncOrchestrationRepository
{
    public Auth0EmailSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

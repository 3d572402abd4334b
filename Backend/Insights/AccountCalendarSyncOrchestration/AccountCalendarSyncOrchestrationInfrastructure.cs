/*
 * Gives the account calendar sync orchestration its reader and repository over the Insights store.
 * Both get their behavior from the shared orchestration base classes, and each adds only the store
 * and the interface the domain asks for.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AccountCalendarSyncOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountCalendarSyncOrchestration;

/// <summary>
/// All reads come from InsightsOrchestrationReader, bound to the Insights store.
/// </summary>
public class AccountCalendarSyncOrchestrationReader : InsightsOrchestrationReader<AccountCalendarSyncOrchestrationIdentifier, AccountCalendarSyncOrchestrationModel>, IAccountCalendarSyncOrchestrationReader
{
    public AccountCalendarSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Writes go through OrchestrationRepository, which is also given the Insights store.
/// </summary>
public class AccountCalendarSyncOrchestrationRepository : OrchestrationRepository<AccountCalendarSyncOrchestrationIdentifier, AccountCalendarSyncOrchestrationModel>, IAccountCalendarSyncOrchestrationRepository
{
    public AccountCalendarSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

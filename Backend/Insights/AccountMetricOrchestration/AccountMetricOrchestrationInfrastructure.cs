/*
 * Gives the account metric orchestration its reader and repository over the Insights store. Both
 * take their behavior from the shared orchestration base classes and add only the store and the
 * domain interface.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AccountMetricOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountMetricOrchestration;

/// <summary>
/// All reads come from InsightsOrchestrationReader, bound to the Insights store.
/// </summary>
public class AccountMetricOrchestrationReader : InsightsOrchestrationReader<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>, IAccountMetricOrchestrationReader
{
    public AccountMetricOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Writes go through OrchestrationRepository, which is also given the Insights store.
/// </summary>
public class AccountMetricOrchestrationRepository : OrchestrationRepository<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>, IAccountMetricOrchestrationRepository
{
    public AccountMetricOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

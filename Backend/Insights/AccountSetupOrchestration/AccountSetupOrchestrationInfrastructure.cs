/*
 * Gives the account setup orchestration its reader and repository over the Insights store. Both
 * take their behavior from the shared orchestration base classes and add only the store and the
 * domain interface.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.AccountSetupOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.AccountSetupOrchestration;

/// <summary>
/// All reads come from InsightsOrchestrationReader, bound to the Insights store.
/// </summary>
public class AccountSetupOrchestrationReader : InsightsOrchestrationReader<AccountSetupOrchestrationIdentifier, AccountSetupOrchestrationModel>, IAccountSetupOrchestrationReader
{
    public AccountSetupOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Writes go through OrchestrationRepository, which is also given the Insights store.
/// </summary>
public class AccountSetupOrchestrationRepository : OrchestrationRepository<AccountSetupOrchestrationIdentifier, AccountSetupOrchestrationModel>, IAccountSetupOrchestrationRepository
{
    public AccountSetupOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}

/*
 * Gives the account-metric orchestration its storage: the repository is typed by the orchestration
 * identifier and model and hands LucidStore to OrchestrationRepository, which supplies every
 * operation.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.AccountMetricOrchestration;

public class AccountMetricOrchestrationRepository : OrchestrationRepository<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>, IAccountMetricOrchestrationRepository
{
    public AccountMetricOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}

/*
 * Exposes account-metric orchestration state for reading; the class only types OrchestrationReader
 * by identifier and model and passes it LucidStore, so every query comes from that base.
 */
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.AccountMetricOrchestration;

public class AccountMetricOrchestrationReader : OrchestrationReader<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>, IAccountMetricOrchestrationReader
{
    public AccountMetricOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}

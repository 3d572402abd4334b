/*
 * Stores account metric orchestration runs, keyed by AccountMetricOrchestrationIdentifier, through
 * the shared orchestration repository contract, and adds no members of its own.
 */
using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Infrastructure;

public interface IAccountMetricOrchestrationRepository : IOrchestrationRepository<AccountMetricOrchestrationIdentifier, AccountMetricOrchestrationModel>
{
}

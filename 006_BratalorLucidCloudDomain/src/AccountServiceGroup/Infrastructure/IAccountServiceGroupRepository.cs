using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Infrastructure;

/// <summary>
/// Loads and saves AccountServiceGroup aggregates.
/// </summary>
public interface IAccountServiceGroupRepository : IAggregateRepository<AccountServiceGroupIdentifier, AccountServiceGroupAggregate, AccountServiceGroupModel>
{
}

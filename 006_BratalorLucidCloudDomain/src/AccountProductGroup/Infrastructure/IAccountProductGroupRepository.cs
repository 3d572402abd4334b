using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Aggregate;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountProductGroup.Infrastructure;

/// <summary>
/// Loads and saves AccountProductGroup aggregates.
/// </summary>
public interface IAccountProductGroupRepository : IAggregateRepository<AccountProductGroupIdentifier, AccountProductGroupAggregate, AccountProductGroupModel>
{
}

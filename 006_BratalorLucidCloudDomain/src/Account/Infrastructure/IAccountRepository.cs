using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Account.Commands;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;

/// <summary>
/// Loads and saves Account aggregates.
/// </summary>
public interface IAccountRepository : IAggregateRepository<AccountIdentifier, AccountAggregate, AccountModel, IAccountRequest>
{
}

using Bratalor.Insights.Cloud.Domain.Account.Aggregate;
using Bratalor.Insights.Cloud.Domain.Account.Commands;
using Bratalor.Insights.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.Account.Infrastructure
{
    /// <summary>
    /// Loads and saves Account aggregates; each change is kept with the request that made it.
    /// </summary>
    public interface IAccountRepository : IAggregateRepository<AccountIdentifier, AccountAggregate, AccountModel, IAccountRequest>
    {
    }
}

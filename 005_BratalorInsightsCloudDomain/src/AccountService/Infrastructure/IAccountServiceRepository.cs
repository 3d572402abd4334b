using Bratalor.Insights.Cloud.Domain.AccountService.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountService.Commands;
using Bratalor.Insights.Cloud.Domain.AccountService.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountService aggregates.
    /// </summary>
    public interface IAccountServiceRepository : IAggregateRepository<AccountServiceIdentifier, AccountServiceAggregate, AccountServiceModel>
    {
    }
}

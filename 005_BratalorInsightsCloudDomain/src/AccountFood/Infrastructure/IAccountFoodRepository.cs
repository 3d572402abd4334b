using Bratalor.Insights.Cloud.Domain.AccountFood.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountFood.Commands;
using Bratalor.Insights.Cloud.Domain.AccountFood.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountFood aggregates.
    /// </summary>
    public interface IAccountFoodRepository : IAggregateRepository<AccountFoodIdentifier, AccountFoodAggregate, AccountFoodModel>
    {
    }
}

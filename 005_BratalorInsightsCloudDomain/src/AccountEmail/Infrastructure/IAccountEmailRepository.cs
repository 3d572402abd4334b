using Bratalor.Insights.Cloud.Domain.AccountEmail.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Commands;
using Bratalor.Insights.Cloud.Domain.AccountEmail.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountEmail.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountEmail aggregates.
    /// </summary>
    public interface IAccountEmailRepository : IAggregateRepository<AccountEmailIdentifier, AccountEmailAggregate, AccountEmailModel>
    {
    }
}

using Bratalor.Insights.Cloud.Domain.AccountCalendar.Aggregate;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Infrastructure
{
    /// <summary>
    /// Loads and saves AccountCalendar aggregates.
    /// </summary>
    public interface IAccountCalendarRepository : IAggregateRepository<AccountCalendarIdentifier, AccountCalendarAggregate, AccountCalendarModel>
    {
    }
}

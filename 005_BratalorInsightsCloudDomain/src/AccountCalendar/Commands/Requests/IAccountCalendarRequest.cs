using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AccountCalendarCommand can carry.
    /// </summary>
    public interface IAccountCalendarRequest : IAggregateRequest
    {
    }
}

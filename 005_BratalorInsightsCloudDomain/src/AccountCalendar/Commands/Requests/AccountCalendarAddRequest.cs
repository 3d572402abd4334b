/*
 * Empty request that selects the add handler; it carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarAddRequest : IAccountCalendarRequest, IAggregateRequest
    {
    }
}

/*
 * Empty request that makes the handler rewrite all ICS files and clear Dirty.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarUpdateIcsFileRequest : IAccountCalendarRequest, IAggregateRequest
    {
    }
}

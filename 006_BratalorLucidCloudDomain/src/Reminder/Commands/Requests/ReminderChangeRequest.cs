/*
 * Carries the full replacement list of reminder times; target and type cannot be changed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

public class ReminderChangeRequest : IReminderRequest, IAggregateRequest
{
    [global::System.ComponentModel.DataAnnotations.Required()]
    public IEnumerable<DateTime> Dates { get; set; }
}

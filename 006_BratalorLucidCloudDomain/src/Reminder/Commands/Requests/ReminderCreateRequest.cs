/*
 * Create input; the handler derives the id from Target and Type, and the aggregate rejects a null
 * Target or empty or repeated Dates.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

public class ReminderCreateRequest : IReminderRequest, IAggregateRequest
{
    [global::System.ComponentModel.DataAnnotations.Required()]
    public Models.ReminderTargetModel Target { get; set; }

    [global::System.ComponentModel.DataAnnotations.Required()]
    public Models.ReminderTypeEnum Type { get; set; }

    [global::System.ComponentModel.DataAnnotations.Required()]
    public IEnumerable<DateTime> Dates { get; set; }
}

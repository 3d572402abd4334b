/*
 * Upsert input: target and type determine the reminder id, and the handler creates or changes that
 * reminder, passing the dates either way.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

public class ReminderCreateOrChangeRequest : IReminderRequest, IAggregateRequest
{
    [global::System.ComponentModel.DataAnnotations.Required()]
    public Models.ReminderTargetModel Target { get; set; }

    [global::System.ComponentModel.DataAnnotations.Required()]
    public Models.ReminderTypeEnum Type { get; set; }

    [global::System.ComponentModel.DataAnnotations.Required()]
    public IEnumerable<DateTime> Dates { get; set; }
}

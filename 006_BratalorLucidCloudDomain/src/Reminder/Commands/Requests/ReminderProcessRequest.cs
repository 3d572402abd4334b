/*
 * Empty request; the identifier names which reminder to process.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

public class ReminderProcessRequest : IReminderRequest, IAggregateRequest
{
}

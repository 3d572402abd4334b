/*
 * Command envelope that pairs a ReminderIdentifier with a reminder request and an optional user
 * id, passing all three unchanged to AggregateCommand.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands
{
    public class ReminderCommand<T> : AggregateCommand<ReminderIdentifier, T>
        where T : IReminderRequest
    {
        public ReminderCommand(ReminderIdentifier identifier, T request, string? userId = null)
            : base(identifier, request, userId)
        {
        }
    }
}

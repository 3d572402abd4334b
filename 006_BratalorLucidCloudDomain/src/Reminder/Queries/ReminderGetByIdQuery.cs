/*
 * Fetch-one-reminder query whose only field is the reminder Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Queries
{
    public class ReminderGetByIdQuery
    {
        [Identifier("Reminders")]
        public string Id { get; set; } = default!;
    }
}

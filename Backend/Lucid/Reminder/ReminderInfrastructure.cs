/*
 * Provides the reminder repository, taking all storage behaviour from AggregateRepository over
 * LucidStore without a request type.
 */
using Bratalor.Lucid.Cloud.Domain.Reminder.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands;
using Bratalor.Lucid.Cloud.Domain.Reminder.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.Reminder;

public class ReminderRepository : AggregateRepository<ReminderIdentifier, ReminderAggregate, ReminderModel>, IReminderRepository
{
    public ReminderRepository(LucidStore store)
        : base(store)
    {
    }
}

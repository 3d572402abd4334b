using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.Reminder.Aggregate;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands;
using Bratalor.Lucid.Cloud.Domain.Reminder.Models;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Infrastructure;

/// <summary>
/// Loads and saves Reminder aggregates.
/// </summary>
public interface IReminderRepository : IAggregateRepository<ReminderIdentifier, ReminderAggregate, ReminderModel>
{
}

/*
 * Addresses one reminder by id and optional ETag; Id carries the same "Reminders" tag as
 * ReminderAggregate.Id and is sealed against further overrides.
 */
using Bratalor.Lucid.Cloud.Domain;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands;

public class ReminderIdentifier : AggregateIdentifier
{
    public ReminderIdentifier() { }

    public ReminderIdentifier(string id)
    {
        this.Id = id;
    }

    public ReminderIdentifier(string id, string eTag)
    {
        this.Id = id;
        this.ETag = eTag;
    }

    [Identifier("Reminders")]
    public sealed override string Id { get; set; }
}

/*
 * Models one scheduled reminder: an id, a target, a type and a set of send times, with the
 * earliest kept as NextDate. The constructor builds it from a create request, and Apply replaces
 * the times from a change request. Both go through the Dates setter, so the same checks and
 * sorting hold either way, and NextDate is read from the sorted list.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Aggregate;

public class ReminderAggregate : IAggregate
{
    private string id;
    private Entities.ReminderTargetEntity target;
    private IEnumerable<DateTime> dates;

#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
    private ReminderAggregate() { }
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

    [Identifier("Reminders")]
    public string Id
    {
        get => this.id;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(this.Id));
            this.id = value;
        }
    }

    public Entities.ReminderTargetEntity Target
    {
        get => this.target;
        private set
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(this.Target));
            }

            this.target = value;
        }
    }

    public Models.ReminderTypeEnum Type { get; private set; }
    public DateTime NextDate { get; private set; }

    public IEnumerable<DateTime> Dates
    {
        get => this.dates;
        set
        {
            if (value == null || !value.Any())
            {
                throw new ArgumentException("Dates cannot be empty");
            }

            // Rejects exact repeats: two entries for the same instant throw instead of being
            // merged.
            if (value.Distinct().Count() != value.Count())
            {
                throw new ArgumentException("Dates must be unique");
            }

            // Sorting ascending is what lets callers take First() as the earliest time: for
            // example, {day 8, day 1} is stored as {day 1, day 8}, and NextDate becomes day 1.
            value = value.OrderBy(d => d).ToList();

            this.dates = value;
        }
    }

    public ReminderAggregate(
        Commands.ReminderIdentifier identifier,
        Commands.Requests.ReminderCreateRequest request
        )
    {
        this.Id = identifier.Id;
        // A null request target reaches the Target setter as null and throws ArgumentNullException
        // there.
        this.Target = request.Target == null ? null : new Entities.ReminderTargetEntity(request.Target);
        this.Type = request.Type;
        this.Dates = request.Dates;
        this.NextDate = this.Dates.First();
    }

    public void Apply(Commands.Requests.ReminderChangeRequest request)
    {
        this.Dates = request.Dates;
        this.NextDate = this.Dates.First();
    }
}

/*
 * Holds whom a reminder is about: the account, client and scan it targets, copied from a
 * ReminderTargetModel when a reminder aggregate is built.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Aggregate.Entities;

public class ReminderTargetEntity
{
    private string accountId;

#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
    /// <summary>
    /// Sets nothing, so the AccountId check is skipped; it can only be reached from inside the
    /// class or through reflection.
    /// </summary>
    private ReminderTargetEntity() { }
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

    public ReminderTargetEntity(Models.ReminderTargetModel model)
    {
        this.AccountId = model.AccountId;
        this.ClientId = model.ClientId;
        this.ScanId = model.ScanId;
    }

    public string AccountId
    {
        get => this.accountId;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(this.AccountId));
            this.accountId = value;
        }
    }

    /// <summary>
    /// ClientId and ScanId are stored as given, with no validation, unlike AccountId.
    /// </summary>
    public string ClientId { get; private set; }
    public string ScanId { get; private set; }
}

using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Aggregate;

/// <summary>
/// An account's metric totals as of a time; Dirty marks totals that a new scan or client has made stale.
/// </summary>
public class AccountMetricAggregate : IAggregate
{
    private string id;

    private AccountMetricAggregate()
    {
    }

    public AccountMetricAggregate(AccountMetricIdentifier identifier, AccountMetricAddRequest request)
    {
        Id = identifier.Id;
        TotalMetrics = new MonthMetricValueObject(request.TotalMetrics);
        AsOf = DateTime.UtcNow;
        Dirty = false;
    }

    [Identifier("AccountMetrics")]
    public string Id
    {
        get => id;
        private set
        {
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    public MonthMetricValueObject TotalMetrics { get; private set; }

    public DateTime AsOf { get; private set; }

    public bool Dirty { get; private set; }

    /// <summary>
    /// New totals are fresh as of now.
    /// </summary>
    public void Apply(AccountMetricChangeRequest request)
    {
        TotalMetrics = new MonthMetricValueObject(request.TotalMetrics);
        AsOf = DateTime.UtcNow;
        Dirty = false;
    }

    public void Apply(AccountMetricMarkDirtyRequest request)
    {
        Dirty = true;
    }
}

/*
 * Holds one account's metrics for one month, with validated identifiers and a replaceable metrics
 * value object. The public constructor sets all state from an identifier and an add request, and
 * Apply later swaps in new month metrics only.
 */
#nullable enable

using System;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.MonthAccountMetric.Aggregate;

public class MonthAccountMetricAggregate : IAggregate
{
    /// <summary>
    /// The parameterless constructor runs no setter, so instances made through it skip the checks
    /// below.
    /// </summary>
    MonthAccountMetricAggregate()
    {
    }

    string monthId = null!;
    [Identifier("MonthIds")]
    public string MonthId
    {
        get
        {
            return monthId;
        }

        // Rejects any value that RequiredStringValidator refuses, so an aggregate built through
        // the public constructor has a valid MonthId. Id below follows the same rule.
        private set
        {
            RequiredStringValidator.Validate(value, "MonthId");
            monthId = value;
        }
    }

    string id = null!;
    [Identifier("MonthAccountMetrics")]
    public string Id
    {
        get
        {
            return id;
        }

        private set
        {
            RequiredStringValidator.Validate(value, "Id");
            id = value;
        }
    }

    public int Year { get; private set; }

    public int Month { get; private set; }

    MonthMetricValueObject monthMetrics = null!;
    public MonthMetricValueObject MonthMetrics
    {
        get
        {
            return monthMetrics;
        }

        // A null value throws ArgumentNullException instead of leaving the metrics unset.
        private set
        {
            if (value == null)
            {
                throw new ArgumentNullException("MonthMetrics");
            }

            monthMetrics = value;
        }
    }

    public MonthAccountMetricAggregate(MonthAccountMetricIdentifier identifier, MonthAccountMetricAddRequest request)
    {
        MonthId = identifier.MonthId;
        Id = identifier.Id;
        Year = request.Year;
        Month = request.Month;
        MonthMetrics = new MonthMetricValueObject(request.MonthMetrics);
    }

    /// <summary>
    /// Replaces only MonthMetrics; the identifiers, Year and Month stay as they were set at
    /// creation.
    /// </summary>
    public void Apply(MonthAccountMetricChangeRequest request)
    {
        MonthMetrics = new MonthMetricValueObject(request.MonthMetrics);
    }
}

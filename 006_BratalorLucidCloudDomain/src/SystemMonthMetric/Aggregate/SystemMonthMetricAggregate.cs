/*
 * Models one system metric record for a year and month as an aggregate holding two metric value
 * objects, one for the month and one for running totals. The public constructor builds it from an
 * identifier and an add request. Apply replaces both metric objects from a change request, while
 * Id, Year and Month stay as set at creation.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.SystemMonthMetric.Aggregate;

public class SystemMonthMetricAggregate : IAggregate
{
    /// <summary>
    /// Being private, this constructor forces other code to use the identifier-and-request
    /// constructor.
    /// </summary>
    private SystemMonthMetricAggregate() {}
    
    private string id;

    [Identifier( "SystemMonthMetrics" )]
    public string Id
    {
        get => id;
        private set
        {
            // Id must pass the required-string check before it is stored, so an invalid identifier
            // stops construction.
            RequiredStringValidator.Validate( value, nameof(Id) );
            id = value;
        }
    }

    public int Year { get; private set; }
    public int Month { get; private set; }
    
    private MonthMetricValueObject monthMetrics;

    public MonthMetricValueObject MonthMetrics
    {
        get => monthMetrics;

        private set
        {
            // Both metric setters reject null, so both metric objects are always present once the
            // aggregate is built.
            if ( value == null )
            {
                throw new ArgumentNullException( nameof(MonthMetrics) );
            }

            monthMetrics = value;
        }
    }

    private MonthMetricValueObject totalMetrics;

    public MonthMetricValueObject TotalMetrics
    {
        get => totalMetrics;

        private set
        {
            if ( value == null )
            {
                throw new ArgumentNullException( nameof(TotalMetrics) );
            }

            totalMetrics = value;
        }
    }

    public SystemMonthMetricAggregate( SystemMonthMetricIdentifier identifier, SystemMonthMetricAddRequest request )
    {
        Id = identifier.Id;
        Year = request.Year;
        Month = request.Month;
        MonthMetrics = new MonthMetricValueObject( request.MonthMetrics );
        TotalMetrics = new MonthMetricValueObject( request.TotalMetrics );
    }

    /// <summary>
    /// Replaces both metric sets together and leaves Year and Month unchanged.
    /// </summary>
    public void Apply( SystemMonthMetricChangeRequest request )
    {
        MonthMetrics = new MonthMetricValueObject( request.MonthMetrics );
        TotalMetrics = new MonthMetricValueObject( request.TotalMetrics );
    }
}

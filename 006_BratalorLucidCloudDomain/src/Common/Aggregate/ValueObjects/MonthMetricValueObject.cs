/*
 * Copies the fourteen month metrics of a MonthMetricModel into properties that only this class can
 * set: twelve counts plus the first and last scan dates. Values are copied as given, with no check
 * between them, such as whether child and non-child counts add up to a total.
 */
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

/// <summary>
/// Stored month counts, copied from the model.
/// </summary>
public class MonthMetricValueObject
{
    public MonthMetricValueObject(MonthMetricModel model)
    {
        // A null model throws ArgumentNullException; its counts are never defaulted to zero.
        if (model == null)
        {
            throw new ArgumentNullException(nameof(model));
        }

        ClientCreateCount = model.ClientCreateCount;
        ChildClientCreateCount = model.ChildClientCreateCount;
        NonChildClientCreateCount = model.NonChildClientCreateCount;
        ScanCount = model.ScanCount;
        ChildScanCount = model.ChildScanCount;
        NonChildScanCount = model.NonChildScanCount;
        LocalScanCount = model.LocalScanCount;
        RemoteScanCount = model.RemoteScanCount;
        ChildLocalScanCount = model.ChildLocalScanCount;
        ChildRemoteScanCount = model.ChildRemoteScanCount;
        NonChildLocalScanCount = model.NonChildLocalScanCount;
        NonChildRemoteScanCount = model.NonChildRemoteScanCount;
        // Null dates stay null, which is the state MonthMetricModel.IsEmpty requires for a month
        // with no scans.
        FirstScanDate = model.FirstScanDate;
        LastScanDate = model.LastScanDate;
    }

    /// <summary>
    /// Leaves every count at zero and both dates null.
    /// </summary>
    private MonthMetricValueObject()
    {
    }

    public int ClientCreateCount { get; private set; }

    public int ChildClientCreateCount { get; private set; }

    public int NonChildClientCreateCount { get; private set; }

    public int ScanCount { get; private set; }

    public int ChildScanCount { get; private set; }

    public int NonChildScanCount { get; private set; }

    public int LocalScanCount { get; private set; }

    public int RemoteScanCount { get; private set; }

    public int ChildLocalScanCount { get; private set; }

    public int ChildRemoteScanCount { get; private set; }

    public int NonChildLocalScanCount { get; private set; }

    public int NonChildRemoteScanCount { get; private set; }

    public DateTime? FirstScanDate { get; private set; }

    public DateTime? LastScanDate { get; private set; }
}

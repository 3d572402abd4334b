/*
 * Holds one program's scan counts for one record as a domain aggregate. The public constructor
 * seeds the program id, record id and fourteen counts from an identifier and a create request.
 * Apply later overwrites the same fourteen counts from a newer request and leaves the ids as they
 * were. ProgramId is the only checked property: its setter runs RequiredStringValidator before
 * storing the value.
 */
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyScanCount.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.SessionCounter.Domain.MonthlyScanCount.Aggregate;

public class MonthlyScanCountAggregate : IAggregate
{
    /// <summary>
    /// Backing field for ProgramId, so the setter can validate a value before it is stored.
    /// </summary>
    private  string programId;

    /// <summary>
    /// Lets an instance be built without a request; no ProgramId check runs on this path until the
    /// property is set.
    /// </summary>
    private MonthlyScanCountAggregate() { }

    public MonthlyScanCountAggregate(MonthlyScanCountIdentifier identifier, MonthlyScanCountCreateRequest request)
    {
        // ProgramId is set first and through the property, so a bad identifier fails construction
        // before any count is copied.
        this.ProgramId = identifier.ProgramId;
        this.Id = identifier.Id;
        this.ScanCount = request.ScanCount;
        this.ClientCount = request.ClientCount;
        this.TotalClientCount = request.TotalClientCount;
        this.TotalScanCount = request.TotalScanCount;
        this.EvoxScanCount = request.EvoxScanCount;
        this.EliteScanCount = request.EliteScanCount;
        this.SelectScanCount = request.SelectScanCount;
        this.BalanceScanCount = request.BalanceScanCount;
        this.CompassScanCount = request.CompassScanCount;
        this.TotalEvoxScanCount = request.TotalEvoxScanCount;
        this.TotalEliteScanCount = request.TotalEliteScanCount;
        this.TotalSelectScanCount = request.TotalSelectScanCount;
        this.TotalBalanceScanCount = request.TotalBalanceScanCount;
        this.TotalCompassScanCount = request.TotalCompassScanCount;
    }

    [Identifier("Programs")]
    public string ProgramId
    {
        get => this.programId;
        set
        {
            RequiredStringValidator.Validate(value, nameof(this.ProgramId));
            this.programId = value;
        }
    }

    /// <summary>
    /// Id is stored without validation, unlike ProgramId.
    /// </summary>
    [Identifier("MonthlyScanCounts")]
    public string Id { get; set; }

    public int ClientCount { get; set; }
    public int ScanCount { get; set; }
    public int TotalClientCount { get; set; }
    public int TotalScanCount { get; set; }
    public int EvoxScanCount { get; set; }
    public int TotalEvoxScanCount { get; set; }
    public int EliteScanCount { get; set; }
    public int TotalEliteScanCount { get; set; }
    public int SelectScanCount { get; set; }
    public int TotalSelectScanCount { get; set; }
    public int BalanceScanCount { get; set; }
    public int TotalBalanceScanCount { get; set; }
    public int CompassScanCount { get; set; }
    public int TotalCompassScanCount { get; set; }

    /// <summary>
    /// Values are replaced, not added: a stored ScanCount of 10 with a request ScanCount of 4
    /// leaves 4. ProgramId and Id stay untouched.
    /// </summary>
    public void Apply(MonthlyScanCountCreateRequest request)
    {
        this.ScanCount = request.ScanCount;
        this.ClientCount = request.ClientCount;
        this.TotalScanCount = request.TotalScanCount;
        this.TotalClientCount = request.TotalClientCount;
        this.EvoxScanCount = request.EvoxScanCount;
        this.EliteScanCount = request.EliteScanCount;
        this.SelectScanCount = request.SelectScanCount;
        this.BalanceScanCount = request.BalanceScanCount;
        this.CompassScanCount = request.CompassScanCount;
        this.TotalEvoxScanCount = request.TotalEvoxScanCount;
        this.TotalEliteScanCount = request.TotalEliteScanCount;
        this.TotalSelectScanCount = request.TotalSelectScanCount;
        this.TotalBalanceScanCount = request.TotalBalanceScanCount;
        this.TotalCompassScanCount = request.TotalCompassScanCount;
    }
}

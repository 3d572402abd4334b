/*
 * Holds one account's client and scan counts for a month within a program, keyed by program, month
 * and its own id. The constructor copies the identifier's keys and every count from a create
 * request. Apply later overwrites all fourteen counts from another create request, so the stored
 * figures are that request's values, not running sums. Each key passes through
 * RequiredStringValidator whenever its property setter runs.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands;
using Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Commands.Requests;

namespace Bratalor.SessionCounter.Domain.MonthlyAccountScanCount.Aggregate;

public class MonthlyAccountScanCountAggregate : IAggregate
{
    /// <summary>
    /// Backing fields for the three key properties, so their setters can validate before storing;
    /// the private constructor leaves them null.
    /// </summary>
    private string monthId;
    private string id;
    private string programId;

    // For serialization
    private MonthlyAccountScanCountAggregate()
    {
    }

    /// <summary>
    /// The keys are set first through the validating setters, so key validation runs before any
    /// count is copied from the request.
    /// </summary>
    public MonthlyAccountScanCountAggregate(MonthlyAccountScanCountIdentifier identifier,
        MonthlyAccountScanCountCreateRequest request)
    {
        ProgramId = identifier.ProgramId;
        MonthId = identifier.MonthId;
        Id = identifier.Id;
        ScanCount = request.ScanCount;
        ClientCount = request.ClientCount;
        TotalClientCount = request.TotalClientCount;
        TotalScanCount = request.TotalScanCount;
        EvoxScanCount = request.EvoxScanCount;
        EliteScanCount = request.EliteScanCount;
        SelectScanCount = request.SelectScanCount;
        BalanceScanCount = request.BalanceScanCount;
        CompassScanCount = request.CompassScanCount;
        TotalEvoxScanCount = request.TotalEvoxScanCount;
        TotalEliteScanCount = request.TotalEliteScanCount;
        TotalSelectScanCount = request.TotalSelectScanCount;
        TotalBalanceScanCount = request.TotalBalanceScanCount;
        TotalCompassScanCount = request.TotalCompassScanCount;
    }

    // ReSharper disable MemberCanBePrivate.Global
    [Identifier("Programs")]
    public string ProgramId
    {
        get => programId;
        set
        {
            RequiredStringValidator.Validate(value, nameof(ProgramId));
            programId = value;
        }
    }

    /// <summary>
    /// Uses the same Identifier names as MonthlyAccountScanCountIdentifier (Programs, Months and
    /// MonthlyAccountScanCounts), so the aggregate and its identifier describe the same keys.
    /// </summary>
    [Identifier("Months")]
    public string MonthId
    {
        get => monthId;
        set
        {
            RequiredStringValidator.Validate(value, nameof(MonthId));
            monthId = value;
        }
    }

    [Identifier("MonthlyAccountScanCounts")]
    public string Id
    {
        get => id;
        set
        {
            RequiredStringValidator.Validate(value, nameof(Id));
            id = value;
        }
    }

    /// <summary>
    /// The monthly and Total values both come straight from the request; no Total is derived from
    /// the monthly figures here.
    /// </summary>
    public int ClientCount { get; set; }
    public int ScanCount { get; set; }

    public int TotalClientCount { get; set; }
    public int TotalScanCount { get; set; }

    /// <summary>
    /// One monthly and one Total count per name in ProGenericProductNames; nothing here checks that
    /// they add up to ScanCount.
    /// </summary>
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

    // ReSharper restore MemberCanBePrivate.Global

    public void Apply(MonthlyAccountScanCountCreateRequest request)
    {
        // Replaces each count rather than adding to it; ProgramId, MonthId and Id keep the values
        // set at construction.
        ScanCount = request.ScanCount;
        ClientCount = request.ClientCount;
        TotalScanCount = request.TotalScanCount;
        TotalClientCount = request.TotalClientCount;
        EvoxScanCount = request.EvoxScanCount;
        EliteScanCount = request.EliteScanCount;
        SelectScanCount = request.SelectScanCount;
        BalanceScanCount = request.BalanceScanCount;
        CompassScanCount = request.CompassScanCount;
        TotalEvoxScanCount = request.TotalEvoxScanCount;
        TotalEliteScanCount = request.TotalEliteScanCount;
        TotalSelectScanCount = request.TotalSelectScanCount;
        TotalBalanceScanCount = request.TotalBalanceScanCount;
        TotalCompassScanCount = request.TotalCompassScanCount;
    }
}

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;

/// <summary>
/// Query to get all lucid distributors.
/// </summary>
public class ChargifyLucidDistributorGetAllLucidDistributors
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyLucidDistributorGetAllLucidDistributors" /> class.
    /// </summary>
    public ChargifyLucidDistributorGetAllLucidDistributors()
    {
        // By default all distributors are returned, not only those without an id.
        this.OnlyUnmapped = false;
    }

    /// <summary>
    /// True if only those without an id are wanted.
    /// </summary>
    public bool OnlyUnmapped { get; set; }
}

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Queries;

/// <summary>
/// Query for getting all <see cref="Aggregate.ChargifyLucidDistributorAggregate"/> with pagination and filtering requirements.
/// </summary>
[Identifier("ChargifyLucidDistributors")]
public class ChargifyLucidDistributorGetAllQuery
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChargifyLucidDistributorGetAllQuery" /> class.
    /// </summary>
    public ChargifyLucidDistributorGetAllQuery()
    {
        // Results are paged by default; set Paged to false to get every match, in which case
        // PageParameters is ignored.
        this.Paged = true;
    }

    /// <summary>
    /// Page parameters for this query.
    /// Only applies when Paged = true.
    /// </summary>
    public PageParametersModel? PageParameters { get; set; }

    /// <summary>
    /// Search text.
    /// </summary>
    public string? SearchText { get; set; }

    /// <summary>
    /// True for archived, false/null for non-archived.
    /// </summary>
    public bool? Archived { get; set; }

    /// <summary>
    /// Should results be paged.
    /// </summary>
    public bool Paged { get; set; }
}

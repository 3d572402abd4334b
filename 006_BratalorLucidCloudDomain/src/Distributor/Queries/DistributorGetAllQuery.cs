/*
 * The filter set for listing distributors; the handler also builds it for unpaged reads and name
 * lookups.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// List filters for distributors; null filters are left unset.
/// </summary>
[Identifier("Distributors")]
public class DistributorGetAllQuery
{
    public DistributorGetAllQuery()
    {
        // Paged defaults to true, so a caller must set it to false to have the handler gather
        // every page.
        Paged = true;
    }

    public PageParametersModel PageParameters { get; set; }

    public IEnumerable<string> Ids { get; set; }

    public bool? Archived { get; set; }

    public bool? Published { get; set; }

    public bool Paged { get; set; }

    public string SearchText { get; set; }

    public string Name { get; set; }

    public DateTime? ModifiedOnOrAfter { get; set; }
}

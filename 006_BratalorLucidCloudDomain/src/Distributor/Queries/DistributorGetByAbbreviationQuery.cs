using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// One distributor by its abbreviation.
/// </summary>
public class DistributorGetByAbbreviationQuery
{
    [Required]
    public string Abbreviation { get; set; }
}

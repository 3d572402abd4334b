using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

/// <summary>
/// One distributor by its name.
/// </summary>
public class DistributorGetByNameQuery
{
    [Required]
    public string Name { get; set; }
}

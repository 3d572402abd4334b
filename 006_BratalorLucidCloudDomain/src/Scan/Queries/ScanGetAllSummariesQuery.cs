using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Queries;

/// <summary>
/// Summary form of the scan list, sharing its filters.
/// </summary>
[Identifier("Scans")]
public class ScanGetAllSummariesQuery
{
    [Required]
    public ScanGetAllQuery Query { get; set; }
}

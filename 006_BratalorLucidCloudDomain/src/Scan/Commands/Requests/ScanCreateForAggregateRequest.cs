/*
 * Pairs a ScanCreateRequest with a client-child flag for the ScanAggregate constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

public class ScanCreateForAggregateRequest
{
    public ScanCreateRequest Request { get; set; }

    [Required]
    public bool IsClientChild { get; set; }
}

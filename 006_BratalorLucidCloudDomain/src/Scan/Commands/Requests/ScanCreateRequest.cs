/*
 * Input for creating a scan: the client, result overview, preferences and remote flag, which
 * ScanCommandHandler splits between the scan result and the aggregate.
 */
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Requests;

using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

public class ScanCreateRequest : IScanRequest, IAggregateRequest
{
    public ScanCreateRequest()
    {
        // Defaults to false, so the handler's 24-hour check runs unless the caller sets this to
        // true.
        Skip24HourCheck = false;
    }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public ScanResultOverviewModel Overview { get; set; }

    [Required]
    public ScanPreferencesModel Preferences { get; set; }

    [Required]
    public bool Remote { get; set; }

    public bool Skip24HourCheck { get; set; }
}

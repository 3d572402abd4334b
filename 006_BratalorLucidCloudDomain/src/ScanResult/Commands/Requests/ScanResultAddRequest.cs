/*
 * Shorter scan result request holding preferences, client context, overview and client id, without
 * the range, systems, biomarkers, products or services that the aggregate request carries.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;

public class ScanResultAddRequest : IScanResultRequest, IAggregateRequest
{
    [Required]
    public ScanPreferencesModel Preferences { get; set; } = null!;

    [Required]
    public ClientContextModel ClientContext { get; set; } = null!;

    [Required]
    public ScanResultOverviewModel Overview { get; set; } = null!;

    [Required]
    public string ClientId { get; set; } = null!;
}

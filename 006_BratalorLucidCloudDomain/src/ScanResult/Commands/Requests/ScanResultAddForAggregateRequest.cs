/*
 * Full payload for creating a scan result aggregate. The aggregate constructor copies every
 * property, wrapping Preferences and ClientContext in value objects; Products and Services may be
 * null.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Commands.Requests;

public class ScanResultAddForAggregateRequest : IScanResultRequest, IAggregateRequest
{
    [Required]
    public ScanPreferencesModel Preferences { get; set; } = null!;

    [Required]
    public ClientContextModel ClientContext { get; set; } = null!;

    [Required]
    public string ClientId { get; set; } = null!;

    /// <summary>
    /// Range is a double, so a value the caller leaves out arrives as 0.
    /// </summary>
    [Required]
    public double Range { get; set; }

    [Required]
    public ScanResultOverviewModel Overview { get; set; } = null!;

    [Required]
    public IEnumerable<ScanResultSystemModel> Systems { get; set; } = null!;

    [Required]
    public IEnumerable<ScanResultBiomarkerModel> Biomarkers { get; set; } = null!;

    public IEnumerable<ScanResultProductModel>? Products { get; set; }

    public IEnumerable<ScanResultServiceModel>? Services { get; set; }
}

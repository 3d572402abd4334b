/*
 * Holds the state of one scan-result aggregate: the account and client it belongs to, aggregate
 * metadata, overview scores, preferences, and its biomarker, system, product and service lists.
 */
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

using global::System.Collections.Generic;
using global::System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;


public class ScanResultModel : IAggregateModel
{
    [Required]
    public string AccountId { get; set; }

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    [Required]
    public IEnumerable<ScanResultBiomarkerModel> Biomarkers { get; set; }

    [Required]
    public ClientContextModel ClientContext { get; set; }

    [Required]
    public string ClientId { get; set; }

    [Required]
    public string ETag { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public ScanResultOverviewModel Overview { get; set; }

    [Required]
    public ScanPreferencesModel Preferences { get; set; }

    /// <summary>
    /// Products and Services have no Required attribute, so DataAnnotations validation accepts them
    /// when null, unlike the other collections.
    /// </summary>
    public IEnumerable<ScanResultProductModel> Products { get; set; }

    /// <summary>
    /// Range is a double, so Required can never fail here, and an unset value reads as 0.
    /// </summary>
    [Required]
    public double Range { get; set; }

    public IEnumerable<ScanResultServiceModel> Services { get; set; }

    [Required]
    public IEnumerable<ScanResultSystemModel> Systems { get; set; }
}

/*
 * Pairs a biomarker id with its deviation ratio in a scan result.
 */
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

public class ScanResultBiomarkerModel
{
    public string Id { get; set; }

    public double DeviationRatio { get; set; }
}

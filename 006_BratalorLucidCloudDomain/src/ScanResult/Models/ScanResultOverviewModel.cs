/*
 * Groups six headline numbers of a scan, from the wellness profile score to the mental stress
 * index, each a double that defaults to 0.
 */
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;


public class ScanResultOverviewModel
{
    public double WellnessProfileScore { get; set; }

    public double HeartRate { get; set; }

    public double HeartRateVariability { get; set; }

    public double Breathing { get; set; }

    public double SkinAge { get; set; }

    public double MentalStressIndex { get; set; }
}

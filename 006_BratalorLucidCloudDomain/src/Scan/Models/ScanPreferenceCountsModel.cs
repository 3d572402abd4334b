/*
 * Counts of products and services; the product counts are nullable and the service counts are not.
 */
namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanPreferenceCountsModel
{
    public int? ProductCount { get; set; }

    public int? FilteredProductCount { get; set; }

    public int ServiceCount { get; set; }

    public int FilteredServiceCount { get; set; }
}

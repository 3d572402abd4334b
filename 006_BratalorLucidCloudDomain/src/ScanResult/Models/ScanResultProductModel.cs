/*
 * Links a product id to system ids and to the ids of biomarkers it brought into range.
 */
namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;

using global::System.Collections.Generic;


public class ScanResultProductModel
{
    public string Id { get; set; }

    public IEnumerable<string> SystemIds { get; set; }

    public IEnumerable<string> BiomarkerIdsBroughtIntoRange { get; set; }
}

/*
 * Links a service id to the ids of biomarkers it brought into range.
 */
using System.Collections.Generic;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;


public class ScanResultServiceModel
{
    public string Id { get; set; }

    public IEnumerable<string> BiomarkerIdsBroughtIntoRange { get; set; }
}

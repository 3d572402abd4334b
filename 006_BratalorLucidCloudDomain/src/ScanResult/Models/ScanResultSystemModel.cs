/*
 * Groups biomarker ids under the id of one system.
 */
using System.Collections.Generic;

namespace Bratalor.Lucid.Cloud.Domain.ScanResult.Models;


public class ScanResultSystemModel
{
    public string Id { get; set; }

    public IEnumerable<string> BiomarkerIds { get; set; }
}

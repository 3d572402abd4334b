/*
 * Read model that gathers a scan with everything needed to show it: the stored scan, its result,
 * client and account summaries, and the products, description section options, biomarkers,
 * services, systems, indications and emotional indications it refers to.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Bratalor.Lucid.Cloud.Domain.Biomarker.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Models;
using Bratalor.Lucid.Cloud.Domain.Indication.Models;
using Bratalor.Lucid.Cloud.Domain.ScanResult.Models;
using Bratalor.Lucid.Cloud.Domain.System.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanWithDetailsModel
{
    /// <summary>
    /// Only Scan and ScanResult are marked required; every other member may be null.
    /// </summary>
    [Required]
    public ScanModel Scan { get; set; }

    [Required]
    public ScanResultModel ScanResult { get; set; }

    public ClientSummaryModel Client { get; set; }

    public ScanAccountSummaryModel Account { get; set; }

    /// <summary>
    /// Products use the scan-specific summary shape, not a full distributor product model.
    /// </summary>
    public IEnumerable<ScanDistributorProductSummaryModel> Products { get; set; }

    public IEnumerable<DistributorProductDescriptionSectionOptionModel> ProductDescriptionSectionOptions { get; set; }

    public IEnumerable<BiomarkerSummaryModel> Biomarkers { get; set; }

    public IEnumerable<ScanServiceSummaryModel> Services { get; set; }

    public IEnumerable<SystemSummaryModel> Systems { get; set; }

    public IEnumerable<IndicationSummaryModel> Indications { get; set; }

    public IEnumerable<EmotionalIndicationSummaryModel> EmotionalIndications { get; set; }
}

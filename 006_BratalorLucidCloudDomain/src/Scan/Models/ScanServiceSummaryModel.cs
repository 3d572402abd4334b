/*
 * Service summary shown with a scan. Only the id and name are required, while the description,
 * image, indication ids, emotional indication ids and educational URL may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanServiceSummaryModel
{
    public string Description { get; set; }

    public IEnumerable<string> EmotionalIndicationIds { get; set; }

    [Required]
    public string Id { get; set; }

    public ImageReferenceModel Image { get; set; }

    public IEnumerable<string> IndicationIds { get; set; }

    [Required]
    public string Name { get; set; }

    public string EducationalUrl { get; set; }
}

/*
 * Asks for biomarker summaries using the same options as a full listing.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries;

[Identifier("Biomarkers")]
public class BiomarkerGetAllSummariesQuery
{
    public BiomarkerGetAllQuery Query { get; set; }
}

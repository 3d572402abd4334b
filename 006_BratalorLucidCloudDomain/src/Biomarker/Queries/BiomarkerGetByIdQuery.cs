/*
 * Looks up one biomarker by id, along with a language value.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Biomarker.Queries
{
    public class BiomarkerGetByIdQuery
    {
        [Identifier("Biomarkers")]
        public string Id { get; set; }
        
        public string Language { get; set; }
    }
}

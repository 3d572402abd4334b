using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Indication.Queries
{
    /// <summary>
    /// One indication by id, with an optional language.
    /// </summary>
    public class IndicationGetByIdQuery
    {
        [Identifier("Indications")]
        public string Id { get; set; }
        
        public string Language { get; set; }
    }
}

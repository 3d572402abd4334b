using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.EmotionalIndication.Queries
{
    /// <summary>
    /// One emotional indication by id, with an optional language.
    /// </summary>
    public class EmotionalIndicationGetByIdQuery
    {
        [Identifier("EmotionalIndications")]
        public string Id { get; set; }
        
        public string Language { get; set; }
    }
}

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Language.Queries
{
    /// <summary>
    /// One language by its id (for example "en", "fr").
    /// </summary>
    public class LanguageGetByIdQuery
    {
        [Identifier("Languages")]
        public string Id { get; set; }
    }
}

using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Language.Queries
{
    /// <summary>
    /// Every language, or only the published or unpublished ones.
    /// </summary>
    [Identifier("Languages")]
    public class LanguageGetAllQuery
    {
        public bool? Published { get; set; }
    }
}

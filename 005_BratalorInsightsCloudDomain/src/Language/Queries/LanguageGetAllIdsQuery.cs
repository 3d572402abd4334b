using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Language.Queries
{
    /// <summary>
    /// The ids of every language.
    /// </summary>
    [Identifier("Languages")]
    public class LanguageGetAllIdsQuery
    {
    }
}

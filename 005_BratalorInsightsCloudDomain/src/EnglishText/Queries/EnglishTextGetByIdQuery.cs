/*
 * Single-Id lookup that the query handler passes unchanged to the reader.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Queries
{
    public class EnglishTextGetByIdQuery
    {
        [Identifier("EnglishTexts")]
        public string Id { get; set; }
    }
}

/*
 * Same shape as ProgramGetByIdQuery, but the query handler answers it from the program cache
 * reader.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    public class ProgramGetByIdWithCacheQuery
    {
        [Identifier("Programs")]
        public string Id { get; set; }
        public string Language { get; set; }
    }
}

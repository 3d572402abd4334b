/*
 * Lists programs through the cache reader by ids. Language selects translations, and there are no
 * paging parameters.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    [Identifier("Programs")]
    public class ProgramGetAllWithCacheQuery
    {
        public IEnumerable<string> Ids { get; set; }
        public string Language { get; set; }        
    }
}

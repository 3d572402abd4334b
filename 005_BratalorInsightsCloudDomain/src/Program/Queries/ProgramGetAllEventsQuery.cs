using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    /// <summary>
    /// Lists the events of the program named by Id, one page at a time.
    /// </summary>
    [Identifier("Events")]
    public class ProgramGetAllEventsQuery
    {
        public ProgramGetAllEventsQuery()
        {
            // Results come back in normal order unless the caller asks for them reversed.
            OrderReversed = false;
        }

        /// <summary>
        /// The Id of the Program.
        /// </summary>
        [Identifier("Programs")]
        public string? Id { get; set; }
        
        /// <summary>
        /// Paging parameters such as number of results per page and continuation token for this query.
        /// </summary>
        public PageParametersModel? PageParameters { get; set; }

        /// <summary>
        /// A boolean value to determine whether to reverse the order of the results.
        /// </summary>
        public bool OrderReversed { get; set; }
    }
}

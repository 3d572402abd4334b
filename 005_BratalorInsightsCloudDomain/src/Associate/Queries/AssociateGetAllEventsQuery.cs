/*
 * Holds the inputs of an events listing query: an Id tagged with the Associates identifier
 * attribute, paging parameters, and an OrderReversed flag the constructor sets to false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    [Identifier("Events")]
    public class AssociateGetAllEventsQuery
    {
        public AssociateGetAllEventsQuery()
        {
            OrderReversed = false;
        }


        /// <summary>Associate Id</summary>
        [Identifier("Associates")]
        public string Id { get; set; }


        public PageParametersModel PageParameters { get; set; }


        public bool OrderReversed { get; set; }
    }
}

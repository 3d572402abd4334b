/*
 * Carries a single string Id, tagged with the Associates identifier attribute, to select one
 * record.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetByIdQuery
    {
        /// <summary>
        /// Identity.
        /// </summary> 
        [Identifier("Associates")]
        public string Id { get; set; }
    }
}

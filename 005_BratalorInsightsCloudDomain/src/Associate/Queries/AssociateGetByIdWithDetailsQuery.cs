/*
 * One string Id tagged with the Associates identifier attribute, shaped like AssociateGetByIdQuery
 * but a separate type.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetByIdWithDetailsQuery
    {
        /// <summary>
        /// Identity.
        /// </summary>
        [Identifier("Associates")]
        public string Id { get; set; }
    }
}

/*
 * Pairs an Id tagged with the Associates identifier attribute with a PageParametersModel that
 * holds the paging options.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetLoginHistoryQuery
    {
        /// <summary>
        /// Identity.
        /// </summary>
        [Identifier("Associates")]
        public string Id { get; set; }

        public PageParametersModel PageParameters { get; set; }
    }
}

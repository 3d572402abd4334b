/*
 * Carries an Id tagged with the Associates identifier attribute and a plain AccountId string that
 * lacks that attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetMetricByIdQuery
    {
        [Identifier("Associates")]
        public string Id { get; set; }

        public string AccountId { get; set; }
    }
}

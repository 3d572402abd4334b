/*
 * Holds one virtual item Id, which is marked with the VirtualItems identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetContraindicationQuestionResultsQuery
    {
        [Identifier("VirtualItems")]
        public string Id { get; set; }
    }
}

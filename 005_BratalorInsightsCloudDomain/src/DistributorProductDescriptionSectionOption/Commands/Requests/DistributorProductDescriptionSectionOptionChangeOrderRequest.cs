/*
 * Lists option ids in the desired order. Null or empty does nothing, and unlisted options are
 * placed after the listed ones.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Commands.Requests
{
    public class DistributorProductDescriptionSectionOptionChangeOrderRequest : IDistributorProductDescriptionSectionOptionRequest
    {
        public IEnumerable<string> Ids { get; set; } 
    }
}

/*
 * Carries a batch of region import requests, each with a name, locations, a default flag and a
 * legacy ID.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorImportRegionsRequest : IDistributorRequest
    {
        public IEnumerable<DistributorImportRegionRequest> NewRegions { get; set; }
    }
}

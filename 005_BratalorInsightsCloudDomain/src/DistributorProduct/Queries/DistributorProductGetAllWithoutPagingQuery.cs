/*
 * Requests distributor products by a set of identifiers and a language, with no page parameters;
 * the identifier type comes from the Commands namespace.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetAllWithoutPagingQuery
    {
        public IEnumerable<DistributorProductIdentifier> Identifiers { get; set; }

        public string Language { get; set; }
    }
}

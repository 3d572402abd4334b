/*
 * The body of a category product change: an optional list of product ids with no validation
 * attributes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
 
namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorCategoryChangeProductsRequest : IDistributorRequest
    {
        public IEnumerable<string> ProductIds { get; set; }
    }
}

/*
 * Sets the aggregate's Published flag. The aggregate rejects a true value while the distributor is
 * archived.
 */
using System.ComponentModel.DataAnnotations;
 
namespace Bratalor.Lucid.Cloud.Domain.Distributor.Commands.Requests
{
    public class DistributorChangePublishedRequest : IDistributorRequest
    {
        [Required]
        public bool Published { get; set; }
    }
}

/*
 * Request to add a distributor, carrying only the required name; the new record's id comes from
 * the command identifier.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests
{
    public class ChargifyLucidDistributorAddRequest : IChargifyLucidDistributorRequest
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Required]
        public string Name { get; set; }
    }
}

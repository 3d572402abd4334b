/*
 * Carries the single required field, the display name, for creating a mapped record; the handler
 * also rejects names already in use.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests
{
    public class ChargifyInsightsDistributorAddRequest : IChargifyInsightsDistributorRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
    }
}

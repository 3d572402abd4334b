/*
 * Carries the new name and archived flag for changing an existing record; the name is required and
 * must not clash with another record's name or alias.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Commands.Requests
{
    public class ChargifyInsightsDistributorChangeRequest : IChargifyInsightsDistributorRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }

        public bool Archived { get; set; }
    }
}

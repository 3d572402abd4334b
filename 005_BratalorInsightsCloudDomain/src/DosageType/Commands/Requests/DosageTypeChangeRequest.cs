/*
 * Change request that supplies the new name and archived state; Apply copies both onto the
 * aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Commands.Requests
{
    public class DosageTypeChangeRequest : IDosageTypeRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

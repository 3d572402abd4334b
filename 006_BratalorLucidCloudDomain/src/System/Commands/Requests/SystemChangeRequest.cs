/*
 * Carries the full new state for an existing system, which SystemAggregate applies field by field.
 * Unlike the create request it also sets Archived, which the aggregate refuses to turn on while
 * the system is published.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests
{
    public class SystemChangeRequest : ISystemRequest
    {
        [Required]
        public bool Archived { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<string> BiomarkerIds { get; set; }

        [Required]
        public string CategoryId { get; set; }
    }
}

/*
 * Input for creating a system; the aggregate constructor copies these fields and starts the system
 * neither archived nor published. Description and BiomarkerIds carry no Required mark.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests
{
    public class SystemCreateRequest : ISystemRequest
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<string> BiomarkerIds { get; set; }

        [Required]
        public string CategoryId { get; set; }
    }
}

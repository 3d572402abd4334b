/*
 * Input for changing an agreement. Apply writes every field onto the aggregate, so an Archived
 * left at its default false un-archives the agreement.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests
{
    public class AgreementChangeRequest : IAgreementRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string DocumentVersion { get; set; }

        [Required]
        public string Body { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

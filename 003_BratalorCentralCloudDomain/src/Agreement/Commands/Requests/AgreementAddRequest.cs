/*
 * Input for creating an agreement: name, document version and body are all marked required, and
 * the id comes from the identifier instead.
 */
using Bratalor.Central.Cloud.Domain.Agreement.Aggregate;
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests
{
    public class AgreementAddRequest : IAgreementRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public string DocumentVersion { get; set; }

        [Required]
        public string Body { get; set; }
    }
}

/*
 * Response of the client-create handler: the updated program run, the new client and its client
 * token, each marked required for validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunCreateClientResponseModel
    {
        [Required]
        public ProgramRunModel ProgramRun { get; set; }

        [Required]
        public ClientModel Client { get; set; }

        [Required]
        public ClientClientTokenModel ClientToken { get; set; }
    }
}

/*
 * Input for creating a methylation program run. It defaults to not remote and to sending an email.
 * ClientId and ProspectiveClient carry no requirement here, and RemoteShowProfessionalProducts
 * stays null unless set.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunCreateRequest : IMethylationProgramRunRequest
    {
        public MethylationProgramRunCreateRequest()
        {
            Remote = false;
            SendEmail = true;
        }

        [Required]
        public bool Remote { get; set; }
        public string ClientId { get; set; }
        public ProgramRunProspectiveClientModel ProspectiveClient { get; set; }
        public bool? RemoteShowProfessionalProducts { get; set; }
        public bool SendEmail { get; set; }
    }
}

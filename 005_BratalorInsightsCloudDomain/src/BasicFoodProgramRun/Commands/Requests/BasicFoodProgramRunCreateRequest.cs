/*
 * Input for starting a basic food run. Remote, RemoteShowProfessionalProducts, ProspectiveClient
 * and SendEmail are passed to the program run, and ClientId also selects the client and its active
 * spark scan.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunCreateRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        /// <summary>
        /// Defaults to a non-remote run with email sending on.
        /// </summary>
        public BasicFoodProgramRunCreateRequest()
        {
            this.Remote = false;
            this.SendEmail = true;
        }

        [Required]
        public bool Remote { get; set; }

        public string ClientId { get; set; }

        public ProgramRunProspectiveClientModel ProspectiveClient { get; set; }

        public bool? RemoteShowProfessionalProducts { get; set; }

        public bool SendEmail { get; set; }
    }
}

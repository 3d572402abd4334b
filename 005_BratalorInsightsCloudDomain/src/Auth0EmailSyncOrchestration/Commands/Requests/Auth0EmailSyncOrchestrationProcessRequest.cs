/*
 * The request for the process step. It carries the required input model, whose CheckOnOrAfter sets
 * the lower last-modified bound of the users scanned.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests
{
    public class Auth0EmailSyncOrchestrationProcessRequest : IAuth0EmailSyncOrchestrationRequest
    {
        [Required]
        public Auth0EmailSyncOrchestrationInputModel Input { get; set; }
    }
}

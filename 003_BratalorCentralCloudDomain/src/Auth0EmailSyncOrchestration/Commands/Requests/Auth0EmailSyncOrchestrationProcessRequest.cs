/*
 * Request to run one processing pass. Its required Input gives the lower bound on the user
 * last-modified dates the pass reads.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests
{
    public class Auth0EmailSyncOrchestrationProcessRequest : IAuth0EmailSyncOrchestrationRequest
    {
        [Required]
        public Auth0EmailSyncOrchestrationInputModel Input { get; set; }
    }
}

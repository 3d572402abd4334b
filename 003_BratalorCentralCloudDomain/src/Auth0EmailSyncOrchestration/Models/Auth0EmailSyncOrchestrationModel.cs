/*
 * Stored state of a sync run: the orchestration base data plus the required input it started with
 * and any progress it reached.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Net.Mail;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationModel : OrchestrationModel
    {
        [Required]
        public Auth0EmailSyncOrchestrationInputModel Input { get; set; }
        public Auth0EmailSyncOrchestrationProgressModel Progress { get; set; }
    }
}

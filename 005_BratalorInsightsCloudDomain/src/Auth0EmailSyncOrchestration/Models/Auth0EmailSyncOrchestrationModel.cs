/*
 * Describes one Auth0 email sync orchestration by adding two things to the shared
 * OrchestrationModel: a required Input and an optional Progress, which stays null until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationModel : OrchestrationModel
    {
        [Required]
        public Auth0EmailSyncOrchestrationInputModel Input { get; set; }

        public Auth0EmailSyncOrchestrationProgressModel Progress { get; set; }
    }
}

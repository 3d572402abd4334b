/*
 * Input for an Auth0 email sync orchestration, carrying one optional timestamp, CheckOnOrAfter,
 * which may be null.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationInputModel
    {
        public DateTime? CheckOnOrAfter { get; set; }
    }
}

/*
 * Input of a sync run: the earliest user last-modified date to check, null for a first run.
 */
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using System;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models
{
    public class Auth0EmailSyncOrchestrationInputModel
    {
        public DateTime? CheckOnOrAfter { get; set; }
    }
}

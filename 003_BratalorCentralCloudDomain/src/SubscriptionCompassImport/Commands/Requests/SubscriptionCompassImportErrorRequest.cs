/*
 * Request that ends a running import with an error. Error is Required. The flag is copied to the
 * aggregate's WaitingOnPrescriptionOrCredentials.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests
{
    public class SubscriptionCompassImportErrorRequest : ISubscriptionCompassImportRequest, IAggregateRequest
    {
        [Required]
        public ErrorModel Error { get; set; }

        public bool WaitingOnPrescriptionOrCredentials { get; set; }
    }
}

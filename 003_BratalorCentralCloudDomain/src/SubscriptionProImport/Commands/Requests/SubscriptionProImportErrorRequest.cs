/*
 * Carries the error details and two waiting flags. The aggregate wraps the ErrorModel in an
 * ErrorValueObject and copies both flags.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionProImport.Commands.Requests
{
    public class SubscriptionProImportErrorRequest : IRegistrationRequest, IAggregateRequest
	{
		[Required]
		public Bratalor.Central.Cloud.Domain.Common.Models.ErrorModel Error { get; set; }

		[Required]
		public bool WaitingOnCredentials { get; set; }

		[Required]
		public bool WaitingOnPrescription { get; set; }
	}
}

/*
 * Holds a collection of appointment ids together with one payment method that is shared by all of
 * them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
	public class AppointmentAddPaymentsRequest : IAppointmentRequest
	{
		public IEnumerable<string> Ids { get; set; }
		public AppointmentPaymentMethodEnum Method { get; set; }
	}
}

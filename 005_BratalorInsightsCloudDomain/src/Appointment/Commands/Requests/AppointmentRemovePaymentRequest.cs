/*
 * Empty marker request; applying it clears the payment and throws ObjectNotFoundException when
 * there is none.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
	public class AppointmentRemovePaymentRequest : IAppointmentRequest
	{
	}
}

/*
 * Empty marker request; the aggregate stamps PaymentRequestDate once its price, timing and 24-hour
 * resend checks pass.
 */
namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
	public class AppointmentSendPaymentRequest : IAppointmentRequest
	{
	}
}

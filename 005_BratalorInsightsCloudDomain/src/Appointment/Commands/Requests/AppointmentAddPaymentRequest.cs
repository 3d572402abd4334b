/*
 * Carries the payment method for a new payment; the aggregate copies Method into the payment and
 * stamps the date itself.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests
{
    public class AppointmentAddPaymentRequest : IAppointmentRequest
    {
        public AppointmentPaymentMethodEnum Method { get; set; }
    }
}

/*
 * Records a payment on an appointment. The public constructor stamps the current UTC time and
 * copies Method from the add-payment request, leaving StripeChargeId unset; the private
 * constructor builds an empty instance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Aggregate.ValueObjects
{
    public class AppointmentPaymentValueObject
    {
        private AppointmentPaymentValueObject()
        {
        }

        public AppointmentPaymentValueObject(AppointmentAddPaymentRequest request)
        {
            Date = DateTime.UtcNow;
            Method = request.Method;
        }

        public DateTime Date { get; set; }
        public string StripeChargeId { get; set; }
        public AppointmentPaymentMethodEnum Method { get; set; }
    }
}

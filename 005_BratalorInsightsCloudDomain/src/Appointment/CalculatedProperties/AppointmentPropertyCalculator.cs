/*
 * Fills derived flags on an AppointmentModel. AddProperties takes an optional current time and
 * falls back to DateTime.UtcNow, so a caller can pass a fixed moment. It first marks StartDate and
 * EndDate as UTC, then sets AllowPaymentRequest and Past from that one time value.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Appointment.Models;

namespace Bratalor.Insights.Cloud.Domain.Appointment.CalculatedProperties
{
    public class AppointmentPropertyCalculator
    {
        public AppointmentPropertyCalculator()
        {
        }

        public void AddProperties(AppointmentModel model, DateTime? utcNow = null)
        {
            utcNow = utcNow ?? DateTime.UtcNow;
            NormalizeDateKinds(model);
            AddAllowPaymentRequest(model, utcNow.Value);
            AddPast(model, utcNow.Value);
        }

        private void AddPast(AppointmentModel model, DateTime utcNow)
        {
            // A start exactly equal to the current time is not past; only strictly earlier starts
            // set Past.
            if (model.StartDate < utcNow)
            {
                model.Past = true;
                return;
            }

            model.Past = false;
        }

        private void AddAllowPaymentRequest(AppointmentModel model, DateTime utcNow)
        {
            // Uses the aggregate's payment-request conditions: a start within the next day, no
            // payment, not archived, and a positive price; the resend window is then checked on
            // its own.
            if (model.StartDate <= utcNow.AddDays(1) && model.Payment == null && model.Archived == false && model.Price > 0)
            {
                if (model.PaymentRequestDate == default(DateTime?) || model.PaymentRequestDate < utcNow.AddDays(-1))
                {
                    model.AllowPaymentRequest = true;
                    return;
                }
            }

            model.AllowPaymentRequest = false;
        }

        private void NormalizeDateKinds(AppointmentModel model)
        {
            // SpecifyKind relabels the value without converting it, so a time stored as local is
            // afterwards read as UTC with the same clock reading.
            model.StartDate = DateTime.SpecifyKind(model.StartDate, DateTimeKind.Utc);
            model.EndDate = DateTime.SpecifyKind(model.EndDate, DateTimeKind.Utc);
        }
    }
}

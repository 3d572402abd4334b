/*
 * Holds the state of one appointment and enforces its rules. Most fields have private setters that
 * validate each value, and each command arrives as an Apply overload that checks the current state
 * before changing anything. The public constructor builds a new appointment from an identifier and
 * a create request, refuses a start earlier than the current UTC time, and derives EndDate from
 * StartDate plus Duration. Archived marks a cancelled appointment and makes every Apply overload
 * throw. A non-null Payment blocks cancelling, changing the price, adding a second payment and
 * sending a payment request.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Appointment.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Appointment.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands;
using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.Appointment.Aggregate
{
    public class AppointmentAggregate : IAggregate
    {
        private string accountId;
        private string id;
        /// <summary>
        /// Builds an instance without running any setter validation; only Archived is set, so the
        /// ids stay null until assigned.
        /// </summary>
        private AppointmentAggregate()
        {
            Archived = false;
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get => accountId;
            private set
            {
                // The name reported here is the backing field's, while the other setters pass the
                // property name.
                RequiredStringValidator.Validate(value, nameof(accountId));
                accountId = value;
            }
        }

        [Identifier("Appointments")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        private string clientId;
        public string ClientId
        {
            get => clientId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ClientId));
                clientId = value;
            }
        }

        private string typeId;
        public string TypeId
        {
            get => typeId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(TypeId));
                typeId = value;
            }
        }

        public bool Archived { get; private set; }
        public bool Remote { get; private set; }

        private DateTime startDate;
        public DateTime StartDate
        {
            get => startDate;
            private set
            {
                // Only the time-of-day part goes to the validator, so the calendar date itself is
                // not checked here.
                TimeSpanResolutionValidator.Validate15MinutesResolution(value.TimeOfDay, nameof(StartDate));
                startDate = value;
            }
        }

        private DateTime endDate;
        public DateTime EndDate
        {
            get => endDate;
            private set
            {
                TimeSpanResolutionValidator.Validate15MinutesResolution(value.TimeOfDay, nameof(EndDate));
                endDate = value;
            }
        }

        private TimeSpan duration;
        public TimeSpan Duration
        {
            get => duration;
            private set
            {
                // Zero or negative durations are rejected before the resolution check, so
                // TimeSpan.Zero throws ArgumentException here rather than from the validator.
                if (value <= TimeSpan.Zero)
                    throw new ArgumentException("Duration must be greater than 0.");

                TimeSpanResolutionValidator.Validate15MinutesResolution(value, nameof(Duration));
                duration = value;
            }
        }

        public DateTime? ConfirmationDate { get; private set; }

        // Date when confirmation to client was sent
        public DateTime? ConfirmationRequestDate { get; private set; }
        public bool? ConfirmedByClient { get; private set; }

        // Date when payment to client was sent
        public DateTime? PaymentRequestDate { get; private set; }
        private decimal price;
        public decimal Price
        {
            get => price;
            private set
            {
                // Zero is allowed and marks the appointment as free, which makes adding a payment
                // and sending a payment request throw.
                if (value < 0)
                    throw new ArgumentException("Price must be 0 or Positive");

                price = value;
            }
        }
        public AppointmentPaymentValueObject Payment { get; private set; }
        private string associateId;

        public string AssociateId
        {
            get => associateId;
            private set
            {
                // Empty strings are normalised to null, so AssociateId is either null or
                // non-empty, never "".
                if (string.IsNullOrEmpty(value))
                {
                    associateId = null;
                    return;
                }

                associateId = value;
            }
        }


        public AppointmentAggregate(AppointmentIdentifier identifier, AppointmentCreateForAggregateRequest request)
        {
            // DateTime comparison ignores Kind, so request.StartDate is compared to UtcNow as if
            // it were UTC.
            if (request.StartDate < DateTime.UtcNow)
                throw new InvalidOperationException("Cannot schedule appointments in the past.");

            AccountId = identifier.AccountId;
            Id = identifier.Id;
            ClientId = request.ClientId;
            TypeId = request.TypeId;
            Remote = request.Remote;
            StartDate = request.StartDate;
            Duration = request.Duration;
            // StartDate and Duration must be assigned first because EndDate reads them; for
            // example, a start at 09:00 with a duration of 45 minutes gives an EndDate of 09:45.
            EndDate = StartDate + Duration;
            Price = request.Price;
            AssociateId = request.AssociateId;
            Archived = false;
        }


        /// <summary>
        /// Cancelling only sets Archived; a paid appointment must have its payment removed with the
        /// remove-payment request first.
        /// </summary>
        public void Apply(AppointmentCancelRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Appointment is already canceled");

            if (Payment != null)
                throw new InvalidOperationException("Cannot cancel an appointment if it has a payment.");

            Archived = true;
        }

        /// <summary>
        /// Follows the same order as the constructor and the same past-date check, and it resets
        /// the confirmation dates so a new confirmation cycle can start. ConfirmedByClient keeps
        /// its value here, unlike when a confirmation is removed.
        /// </summary>
        public void Apply(AppointmentRescheduleForAggregateRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot reschedule a canceled appointment");

            if (request.StartDate < DateTime.UtcNow)
                throw new InvalidOperationException("Cannot reschedule appointments in the past.");

            StartDate = request.StartDate;
            Duration = request.Duration;
            EndDate = StartDate + Duration;
            //clear confirmation when appointment is rescheduled
            ConfirmationDate = null;
            ConfirmationRequestDate = null;
        }

        public void Apply(AppointmentConfirmRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot confirm the appointment which is canceled");

            if (ConfirmationDate != null)
                throw new InvalidOperationException("Cannot confirm the appointment if already confirmed");

            // The confirmation is stamped with the current UTC time; a second confirmation throws
            // until a reschedule or a confirmation removal clears this date.
            ConfirmationDate = DateTime.UtcNow;
            ConfirmedByClient = request.ConfirmedByClient;
        }

        /// <summary>
        /// Nothing checks whether a confirmation exists, so this also succeeds on an appointment
        /// that was never confirmed.
        /// </summary>
        public void Apply(AppointmentRemoveConfirmationRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot remove the confirmation if the appointment is canceled");

            ConfirmationDate = null;
            ConfirmedByClient = null;
            ConfirmationRequestDate = null;
        }
        /// <summary>
        /// The order of the checks decides which exception is thrown; for example, an archived
        /// appointment that is already paid raises InvalidOperationException, not
        /// ObjectAlreadyExistsException.
        /// </summary>
        public void Apply(AppointmentAddPaymentRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot add payment if the appointment is canceled");

            if (Payment != null)
                throw new ObjectAlreadyExistsException("Cannot add payment if the payment already exists for " + Id);

            if (Price == 0)
                throw new InvalidOperationException("Cannot add payment if the appointment is free");

            Payment = new AppointmentPaymentValueObject(request);
        }

        public void Apply(AppointmentRemovePaymentRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot remove payment if the appointment is canceled");

            if (Payment == null)
                throw new ObjectNotFoundException("Payment not found for this appointment");

            Payment = null;
        }

        /// <summary>
        /// Allows one confirmation request per cycle; a reschedule or a confirmation removal clears
        /// both dates and opens a new cycle.
        /// </summary>
        public void Apply(AppointmentSendConfirmationRequestToClientRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot send confirmation request if the appointment is canceled");

            if (ConfirmationDate != null)
                throw new InvalidOperationException("Cannot send confirmation request if appointment is already confirmed");

            if (ConfirmationRequestDate != null)
                throw new InvalidOperationException("Cannot send confirmation request if confirmation request is already sent");

            ConfirmationRequestDate = DateTime.UtcNow;
        }

        public void Apply(AppointmentSendPaymentRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot send payment request for cancelled appointment.");

            if (Payment != null)
                throw new InvalidOperationException("Cannot send payment request if already paid.");

            if (Price == 0)
                throw new InvalidOperationException("Cannot send payment request if the appointment is free");

            // With the current time at 09:00, a start at 10:00 tomorrow lies beyond 09:00 tomorrow
            // and throws, while a start at 08:00 tomorrow is allowed.
            if (StartDate > DateTime.UtcNow.AddDays(1))
                throw new InvalidOperationException("Cannot send payment request if the start date is more that 24 hours away (in the future).");

            // A request sent at 08:00 blocks another one until 08:00 the next day; checked at
            // 20:00, 08:00 is later than 20:00 yesterday, so it throws.
            if (PaymentRequestDate != null && PaymentRequestDate > DateTime.UtcNow.AddDays(-1))
                throw new InvalidOperationException("Cannot send payment request if it was sent in the last 24 hours.");

            PaymentRequestDate = DateTime.UtcNow;
        }


        public void Apply(AppointmentChangePriceRequest request)
        {
            if (Archived)
                throw new InvalidOperationException("Cannot change price if appointment is canceled");

            if (Payment != null)
                throw new InvalidOperationException("Cannot change price if appointment is already paid");

            Price = request.Price;

            // Resetting the request date at zero means that if a price is set again later, a
            // payment request can go out at once without waiting for the 24-hour window.
            if (Price == 0)
                PaymentRequestDate = null;
        }
    }
}

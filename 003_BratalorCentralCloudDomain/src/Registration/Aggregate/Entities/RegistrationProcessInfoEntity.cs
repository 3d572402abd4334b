/*
 * Tracks one run of processing a registration as a small state machine on Status. A run starts
 * Running, records the saved user and then the saved customer, and ends either Completed, which
 * needs both plus a subscription id, or Error. From Error it can be restarted by a retry or by a
 * strong customer authentication step, both returning to Running. Every Apply first checks Status
 * and the earlier steps it depends on. Demo runs skip payment validation and keep no invoice or
 * card details; all timestamps use UTC.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Registration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.Entities
{
    public class RegistrationProcessInfoEntity
    {
        private string userId;
        private string customerId;

        /// <summary>
        /// Sets only IsDemo; every other field keeps its default.
        /// </summary>
        private RegistrationProcessInfoEntity()
        {
            IsDemo = false;
        }

        /// <summary>
        /// For non-demo runs the payment check runs first and may rewrite the request's
        /// PaymentToken; demo runs copy the payment fields unchecked.
        /// </summary>
        public RegistrationProcessInfoEntity(RegistrationProcessRequest request, bool isDemo)
        {
            if (!isDemo)
            {
                NormalizeAndValidatePayment(request);
            }

            Error = null;
            CustomerId = null;
            SubscriptionId = null;
            CreditCardSummary = null;

            PaymentProfileId = request.PaymentProfileId;
            PaymentToken = request.PaymentToken;
            GatewayHandle = request.GatewayHandle;

            Status = ProcessStatusEnum.Running; // Since this entity is being created in the process, this needs to be set to 'Running' or else the status is initially 'Processing'!
            EndDate = null;
            StartDate = DateTime.UtcNow;
            IsDemo = isDemo;
        }

        /// <summary>
        /// Changes the caller's request by turning an empty token into null, then requires exactly
        /// one of PaymentProfileId and PaymentToken; PaymentProfileId is only tested for null.
        /// </summary>
        private void NormalizeAndValidatePayment(RegistrationProcessRequest request)
        {
            if (string.IsNullOrEmpty(request.PaymentToken))
            {
                request.PaymentToken = null;
            }


            if (request.PaymentProfileId == null && request.PaymentToken == null)
            {
                throw new InvalidOperationException("Must be has a payment option. Must set PaymentProfileId or PaymentToken");
            }

            if (request.PaymentProfileId != null && request.PaymentToken != null)
            {
                throw new InvalidOperationException("Cannot have more than one payment option. PaymentProfileId or PaymentToken cannot both be set.");
            }
        }

        /// <summary>
        /// Retry is allowed only from Error. UserId and CustomerId are kept, so a retry resumes
        /// after the steps already saved, and the saved user step would throw if repeated. Non-demo
        /// runs revalidate and replace the payment details; StartDate restarts and
        /// StrongCustomerAuthentication is left as it was.
        /// </summary>
        public void Apply(RegistrationProcessRequest request)
        {
            if (Status != ProcessStatusEnum.Error)
            {
                throw new InvalidOperationException($"{nameof(Status)} must be {ProcessStatusEnum.Error} to process again.");
            }

            Error = null;
            if (!IsDemo)
            {
                NormalizeAndValidatePayment(request);
                PaymentProfileId = request.PaymentProfileId;
                PaymentToken = request.PaymentToken;
                GatewayHandle = request.GatewayHandle;
            }
            Status = ProcessStatusEnum.Running;
            StartDate = DateTime.UtcNow;
            EndDate = null;
        }

        /// <summary>
        /// Unlike a retry, this keeps StartDate and the payment details and only clears the error
        /// and returns to Running.
        /// </summary>
        public void Apply(RegistrationProcessStrongCustomerAuthenticationRequest request)
        {
            if (Status != ProcessStatusEnum.Error)
            {
                throw new InvalidOperationException($"{nameof(Status)} must be {ProcessStatusEnum.Error} to process with strong customer authentication.");
            }

            Error = null;
            Status = ProcessStatusEnum.Running;
            EndDate = null;
        }

        /// <summary>
        /// Order of steps: saved user, saved customer, then completed. All checks run before any
        /// assignment, so a failed completion leaves the entity unchanged.
        /// </summary>
        public void Apply(RegistrationProcessInfoCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"{nameof(Status)} must be {ProcessStatusEnum.Running} mark it as completed.");
            }

            if (string.IsNullOrEmpty(UserId))
            {
                throw new InvalidOperationException($"{nameof(UserId)} must be set to mark it as completed.");
            }

            if (string.IsNullOrEmpty(CustomerId))
            {
                throw new InvalidOperationException($"{nameof(CustomerId)} must be set to mark it as completed.");
            }

            RequiredStringValidator.Validate(request.SubscriptionId, nameof(SubscriptionId));

            // Demo runs need no invoice, and their CreditCardSummary stays as set at construction,
            // which is null.
            if (!IsDemo)
            {
                RequiredStringValidator.Validate(request.InvoiceId, nameof(InvoiceId));
                RequiredStringValidator.Validate(request.InvoiceNumber, nameof(InvoiceNumber));
                InvoiceId = request.InvoiceId;
                InvoiceNumber = request.InvoiceNumber;
                CreditCardSummary = request.CreditCardSummary;
            }
            SubscriptionId = request.SubscriptionId;

            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
        }

        /// <summary>
        /// The user can be saved once per entity, since a set UserId blocks this step even after a
        /// retry.
        /// </summary>
        public void Apply(RegistrationProcessInfoSavedUserRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"{nameof(Status)} must be {ProcessStatusEnum.Running} to mark user as saved.");
            }

            if (!string.IsNullOrEmpty(UserId))
            {
                throw new InvalidOperationException($"Cannot mark user as saved if the {nameof(UserId)} is already set.");
            }

            RequiredStringValidator.Validate(request.UserId, nameof(UserId));
            UserId = request.UserId;
        }

        /// <summary>
        /// Needs the user saved first and allows the customer to be saved only once.
        /// </summary>
        public void Apply(RegistrationProcessInfoSavedCustomerRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"{nameof(Status)} must be {ProcessStatusEnum.Running} to mark customer as saved.");
            }

            if (string.IsNullOrEmpty(UserId))
            {
                throw new InvalidOperationException($"{nameof(UserId)} must be set to mark customer as saved.");
            }

            if (!string.IsNullOrEmpty(CustomerId))
            {
                throw new InvalidOperationException($"Cannot mark customer as saved if the {nameof(CustomerId)} is already set.");
            }

            RequiredStringValidator.Validate(request.CustomerId, nameof(CustomerId));
            CustomerId = request.CustomerId;
        }

        /// <summary>
        /// A null Error throws before anything changes. StrongCustomerAuthentication is replaced
        /// each time, so an error without those details clears earlier ones.
        /// </summary>
        public void Apply(RegistrationProcessInfoErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException($"Must be {ProcessStatusEnum.Running} to log an error.");
            }

            Error = request.Error ?? throw new ArgumentNullException(nameof(request.Error));
            StrongCustomerAuthentication = request.StrongCustomerAuthentication == null ? null : new RegistrationProcessInfoStrongCustomerAuthenticationValueObject(request.StrongCustomerAuthentication);
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
        }

        public ProcessStatusEnum Status { get; private set; }
        public ErrorModel Error { get; private set; }

        public string PaymentProfileId { get; private set; }
        public string PaymentToken { get; private set; }
        public string GatewayHandle { get; set; }
        public RegistrationProcessInfoStrongCustomerAuthenticationValueObject StrongCustomerAuthentication { get; set; }

        /// <summary>
        /// Empty strings become null so the IsNullOrEmpty checks in the Apply methods and plain
        /// null checks agree.
        /// </summary>
        public string UserId
        {
            get => userId;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    userId = null;
                    return;
                }
                userId = value;
            }
        }
        public string CustomerId
        {
            get => customerId;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    customerId = null;
                    return;
                }
                customerId = value;
            }
        }
        public string SubscriptionId { get; private set; }
        public string InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public CreditCardSummaryModel CreditCardSummary { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        public bool IsDemo { get; private set; }
    }
}

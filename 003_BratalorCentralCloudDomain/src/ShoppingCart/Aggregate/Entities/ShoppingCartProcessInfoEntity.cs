using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ShoppingCart.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ShoppingCart.Aggregate.Entities
{
    /// <summary>
    ///Represents an Entity ShoppingCartProcessInfo
    /// </summary>
    public class ShoppingCartProcessInfoEntity
    {
        /// <summary>
        /// Private parameterless constructor; status defaults to the first enum value and StartDate
        /// to DateTime.MinValue.
        /// </summary>
        ShoppingCartProcessInfoEntity() { }

        /// <summary>
        /// Create object
        /// </summary>
        /// <param name="request">The process request with the gatewayHandle token.</param>
        public ShoppingCartProcessInfoEntity(ShoppingCartProcessRequest request)
        {
            // Validation runs first so a bad request throws before any state is set.
            NormalizeAndValidatePayment(request);
            Error = null;
            CustomerId = null;
            SubscriptionId = null;
            CreditCardSummary = null;
            PaymentProfileId = request.PaymentProfileId;
            PaymentToken = request.PaymentToken;
            GatewayHandle = request.GatewayHandle;
            Status = ProcessStatusEnum.Running;
            EndDate = null;
            StartDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Treats an empty PaymentToken as null and then requires exactly one of PaymentProfileId
        /// or PaymentToken. This mutates the caller's request object.
        /// </summary>
        private void NormalizeAndValidatePayment(ShoppingCartProcessRequest request)
        {
            if (string.IsNullOrEmpty(request.PaymentToken))
            {
                request.PaymentToken = null;
            }

            // PaymentProfileId is compared to null only, so an empty profile ID counts as a chosen
            // payment option.
            if (request.PaymentProfileId == null && request.PaymentToken == null)
            {
                throw new InvalidOperationException(
                    "Must be has a payment option. Must set PaymentProfileId or PaymentToken");
            }

            if (request.PaymentProfileId != null && request.PaymentToken != null)
            {
                throw new InvalidOperationException(
                    "Cannot have more than one payment option. PaymentProfileId or PaymentToken cannot both be set.");
            }
        }

        /// <summary>
        /// Apply to aggregate existing process entity the process request to process again.
        /// </summary>
        /// <param name="request">The request.</param>
        public void Apply(ShoppingCartProcessRequest request)
        {
            // Retrying is only allowed after an error; payment details are replaced and the error
            // cleared, while StrongCustomerAuthentication is left as it was.
            if (Status != ProcessStatusEnum.Error)
            {
                throw new InvalidOperationException("Status must be Error to process again.");
            }

            NormalizeAndValidatePayment(request);
            Error = null;
            PaymentProfileId = request.PaymentProfileId;
            PaymentToken = request.PaymentToken;
            GatewayHandle = request.GatewayHandle;
            Status = ProcessStatusEnum.Running;
            StartDate = DateTime.UtcNow;
            EndDate = null;
        }

        /// <summary>
        /// Apply the shopping cart process info to mark the process as completed.
        /// </summary>
        /// <param name="request">The message to apply to shopping cart process info.</param>
        public void Apply(ShoppingCartProcessInfoCompletedRequest request)
        {
            // Only a Processing run can complete; Running must first be moved to Processing
            // elsewhere, since no method here sets that status.
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Status must be Processing mark it as completed.");
            }

            // All four IDs are checked before any is assigned, so a failure leaves the entity
            // unchanged.
            RequiredStringValidator.Validate(request.CustomerId, nameof(CustomerId));
            RequiredStringValidator.Validate(request.SubscriptionId, nameof(SubscriptionId));
            RequiredStringValidator.Validate(request.InvoiceId, nameof(InvoiceId));
            RequiredStringValidator.Validate(request.InvoiceNumber, nameof(InvoiceNumber));
            CustomerId = request.CustomerId;
            SubscriptionId = request.SubscriptionId;
            InvoiceId = request.InvoiceId;
            InvoiceNumber = request.InvoiceNumber;
            // CreditCardSummary is taken without a check and may be null.
            CreditCardSummary = request.CreditCardSummary;
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Apply to shopping cart process info the error response.
        /// </summary>
        /// <param name="request">The message to apply to shopping cart process info.</param>
        public void Apply(ShoppingCartProcessInfoErrorRequest request)
        {
            // Errors are only recorded while Processing, which gives the cycle Running,
            // Processing, then Completed or Error.
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Must be Processing to log an error.");
            }

            // Error is set before Status, so a null error throws with the status still Processing.
            Error = request.Error ?? throw new ArgumentNullException(nameof(Error));
            Status = ProcessStatusEnum.Error;
            // Replaces any earlier authentication info, clearing it when the request carries none.
            StrongCustomerAuthentication = request.StrongCustomerAuthentication == null ? null : new ShoppingCartProcessInfoStrongCustomerAuthenticationValueObject(request.StrongCustomerAuthentication);
            EndDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Apply to shopping cart process info with strong customer authentication.
        /// </summary>
        /// <param name="request">The message to apply to shopping cart process info.</param>
        public void Apply(ShoppingCartProcessStrongCustomerAuthenticationRequest request)
        {
            // Resumes after an authentication error with the payment details unchanged; StartDate
            // is not reset, unlike a full retry.
            if (Status != ProcessStatusEnum.Error)
            {
                throw new InvalidOperationException("Status must be Error to process with strong customer authentication.");
            }

            Error = null;
            Status = ProcessStatusEnum.Running;
            EndDate = null;
        }

        /// <summary>
        /// Gets the status of processing shopping cart.
        /// </summary>
        public ProcessStatusEnum Status { get; private set; }

        /// <summary>
        /// Gets the error model.
        /// </summary>
        public ErrorModel Error { get; private set; }

        /// <summary>
        /// Gets the payment profile identifier.
        /// </summary>
        public string PaymentProfileId { get; private set; }

        /// <summary>
        /// Gets the payment token.
        /// </summary>
        public string PaymentToken { get; private set; }

        /// <summary>
        /// Gets the gateway handle.
        /// </summary>
        public string GatewayHandle { get; private set; }

        /// <summary>
        /// Gets the strong customer authentication info.
        /// </summary>
        public ShoppingCartProcessInfoStrongCustomerAuthenticationValueObject StrongCustomerAuthentication { get; set; }

        /// <summary>
        /// Gets the customer ID.
        /// </summary>
        public string CustomerId { get; private set; }

        /// <summary>
        /// Gets the subscription ID.
        /// </summary>
        public string SubscriptionId { get; private set; }

        /// <summary>
        /// Gets the invoice ID.
        /// </summary>
        public string InvoiceId { get; set; }

        /// <summary>
        /// Gets the invoice number.
        /// </summary>
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Gets the credit card summary.
        /// </summary>
        public CreditCardSummaryModel CreditCardSummary { get; private set; }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// End date.
        /// </summary>
        public DateTime? EndDate { get; private set; }
    }
}

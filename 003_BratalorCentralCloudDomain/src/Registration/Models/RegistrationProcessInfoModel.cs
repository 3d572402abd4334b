/*
 * Tracks the processing of a registration: its status and any error, the payment profile, token,
 * gateway and card summary, and the user, customer, subscription and invoice ids. It also records
 * start, end and duration timing. A second class holds the strong customer authentication details
 * that may accompany the process.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationProcessInfoModel
    {
        /// <summary>
        /// Sets IsDemo to false, which is already the bool default.
        /// </summary>
        public RegistrationProcessInfoModel()
        {
            this.IsDemo = false;
        }

        public ProcessStatusEnum Status { get; set; }

        public ErrorModel Error { get; set; }

        public string PaymentProfileId { get; set; }

        public string PaymentToken { get; set; }

        public string GatewayHandle { get; set; }

        public CreditCardSummaryModel CreditCardSummary { get; set; }

        public string UserId { get; set; }

        public string CustomerId { get; set; }

        public string SubscriptionId { get; set; }

        public string InvoiceId { get; set; }

        public string? InvoiceNumber { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public TimeSpan Duration { get; set; }

        public RegistrationProcessInfoStrongCustomerAuthenticationModel? StrongCustomerAuthentication { get; set; }

        public bool IsDemo { get; set; }
    }

    public class RegistrationProcessInfoStrongCustomerAuthenticationModel
    {
        public string ActionLink { get; set; }
        public string GatewayPaymentId { get; set; }
        public string Description { get; set; }
        public string Error { get; set; }
        public string CallBackUrl { get; set; }
    }
}

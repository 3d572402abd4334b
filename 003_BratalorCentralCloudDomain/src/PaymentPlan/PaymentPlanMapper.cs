/*
 * Turns Chargify subscription records into payment plan models. Only subscriptions on the
 * "pro_payment_plan" product that are on hold or canceled are kept; the others map to null. Each
 * plan combines the subscription's own amounts and dates with values read from its metadata
 * through the shared MetadataReader. MapAsync fetches that metadata one subscription at a time,
 * while MapAllWithMetadataAsync fetches it once for a whole batch and filters it by id. GetStatus
 * derives the plan status from the subscription state, the remaining balance and the metadata
 * "Financed Plan Status" string, and that status decides whether the next billing date and failed
 * charge count are kept. Invoice payments, refunds and their payment methods are mapped separately
 * into flat models, with null in giving null out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Common;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.CompassLicense;
using Bratalor.Central.Cloud.Domain.CompassLicense.Queries;
using Bratalor.Central.Cloud.Domain.Customer;
using Bratalor.Central.Cloud.Domain.LucidLicense;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Models;
using Bratalor.Central.Cloud.Domain.PaymentPlan.Validation.Models;
using Bratalor.Central.Cloud.Domain.ProductRequest;
using Bratalor.Central.Cloud.Domain.ProLicense;
using Bratalor.Central.Cloud.Domain.ProLicense.Queries;
using Bratalor.Central.Cloud.Domain.Resource;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Central.Cloud.Domain.SystemAccessRequest;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Metadata.Models;
using Bratalor.Chargify.Domain.Subscription;
using Bratalor.Chargify.Domain.Subscription.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PaymentPlan
{
    public class PaymentPlanMapper
    {
        private readonly IPhoneValidator phoneValidator;

        private readonly CustomerMapper customerMapper;

        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;

        private readonly IProLicenseQueryHandler proLicenseQueryHandler;

        private readonly ICompassLicenseQueryHandler compassLicenseQueryHandler;

        private readonly CreditCardSummaryMapper creditCardSummaryMapper;

        private readonly ISubscriptionWebClient subscriptionWebClient;

        /// <summary>
        /// Every metadata access in this class goes through this reader, both to fetch metadata by
        /// subscription id and to read typed values by key from a list of metadata entries.
        /// </summary>
        private readonly MetadataReader metadataReader;

        private readonly StreetAddressValidator streetAddressValidator;

        public PaymentPlanMapper(
            MetadataReader metadataReader,
            StreetAddressValidator streetAddressValidator,
            IPhoneValidator phoneValidator,
            CustomerMapper customerMapper,
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            IProLicenseQueryHandler proLicenseQueryHandler,
            ICompassLicenseQueryHandler compassLicenseQueryHandler,
            CreditCardSummaryMapper creditCardSummaryMapper,
            ISubscriptionWebClient subscriptionWebClient)
        {
            this.metadataReader = metadataReader;
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.customerMapper = customerMapper;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.proLicenseQueryHandler = proLicenseQueryHandler;
            this.compassLicenseQueryHandler = compassLicenseQueryHandler;
            this.creditCardSummaryMapper = creditCardSummaryMapper;
            this.subscriptionWebClient = subscriptionWebClient;
        }

        /// <summary>
        /// Passes no preloaded metadata, so MapAsync fetches metadata separately for every
        /// subscription that passes its product and state filters. Rejected subscriptions come back
        /// null and are left out. A null or empty input yields an empty list, not null.
        /// </summary>
        public async Task<IEnumerable<PaymentPlanModel>> MapAllAsync(IEnumerable<SubscriptionModel> chargifySubscriptions)
        {
            if (chargifySubscriptions == null || !chargifySubscriptions.Any())
            {
                return new List<PaymentPlanModel>();
            }

            var paymentPlans = new List<PaymentPlanModel>();
            foreach (var chargifySubscription in chargifySubscriptions)
            {
                var paymentPlan = await MapAsync(chargifySubscription, null).ConfigureAwait(false);
                if (paymentPlan != null)
                {
                    paymentPlans.Add(paymentPlan);
                }
            }
            return paymentPlans;
        }

        /// <summary>
        /// Gives the same result as MapAllAsync, but reads the metadata for all subscription ids in
        /// one call and hands each subscription only its own entries, so MapAsync never fetches per
        /// subscription.
        /// </summary>
        public async Task<IEnumerable<PaymentPlanModel>> MapAllWithMetadataAsync(IEnumerable<SubscriptionModel> chargifySubscriptions)
        {
            if (chargifySubscriptions == null || !chargifySubscriptions.Any())
            {
                return new List<PaymentPlanModel>();
            }

            // One batched read keyed by every subscription id; the loop below only filters this
            // in-memory result.
            var metadatas = await this.metadataReader.GetAllMetadataForSubscriptionsAsync(chargifySubscriptions.Select(c => c.Id).ToList()).ConfigureAwait(false);
            var paymentPlans = new List<PaymentPlanModel>();

            foreach (var chargifySubscriptionData in chargifySubscriptions)
            {

                // Picks out the entries for this subscription id from the batch read above.
                var metadataForSubscription = this.metadataReader.FilterMetadataForResource(chargifySubscriptionData.Id, metadatas);
                var paymentPlan = await this.MapWithMetadataAsync(chargifySubscriptionData, metadataForSubscription);

                if (paymentPlan != null)
                {
                    paymentPlans.Add(paymentPlan);
                }
            }

            return paymentPlans;
        }

        /// <summary>
        /// GetMetadata always returns an object, so MapAsync receives non-null metadata here and
        /// skips its own fetch.
        /// </summary>
        private async Task<PaymentPlanModel> MapWithMetadataAsync(
            SubscriptionModel chargifyPaymentPlan,
            IEnumerable<MetadataModel> metadataForSubscription
        )
        {
            var metadata = this.GetMetadata(metadataForSubscription);

            return await this.MapAsync(chargifyPaymentPlan, metadata).ConfigureAwait(false);
        }

        /// <summary>
        /// The numeric transaction id becomes a string, and the payment method is mapped by the
        /// private overload, which returns null when the invoice has none.
        /// </summary>
        public PaymentPlanPaymentModel Map(InvoicePaymentModel chargifyInvoicePayment)
        {
            if (chargifyInvoicePayment == null)
            {
                return null;
            }

            return new PaymentPlanPaymentModel
            {
                CreatedDate = chargifyInvoicePayment.TransactionTime,
                Amount = chargifyInvoicePayment.OriginalAmount,
                AppliedAmount = chargifyInvoicePayment.AppliedAmount,
                TransactionId = chargifyInvoicePayment.TransactionId.ToString(),
                Prepayment = chargifyInvoicePayment.Prepayment,
                GatewayTransactionId = chargifyInvoicePayment.GatewayTransactionId,
                PaymentMethod = this.Map(chargifyInvoicePayment.PaymentMethod)
            };
        }

        /// <summary>
        /// Mirrors the payment mapping for refunds, adding the memo and the refunded payment's id
        /// as a string; null in gives null out.
        /// </summary>
        internal PaymentPlanRefundModel Map(InvoiceRefundModel chargifyInvoiceRefund)
        {
            if (chargifyInvoiceRefund == null)
            {
                return null;
            }

            return new PaymentPlanRefundModel
            {
                CreatedDate = chargifyInvoiceRefund.TransactionTime,
                Amount = chargifyInvoiceRefund.OriginalAmount,
                AppliedAmount = chargifyInvoiceRefund.AppliedAmount,
                TransactionId = chargifyInvoiceRefund.TransactionId.ToString(),
                GatewayTransactionId = chargifyInvoiceRefund.GatewayTransactionId,
                Memo = chargifyInvoiceRefund.Memo,
                PaymentId = chargifyInvoiceRefund.PaymentId.ToString()
            };
        }

        private PaymentPlanPaymentMethodModel Map(InvoicePaymentMethodModel chargifyPaymentMethod)
        {
            if (chargifyPaymentMethod == null) 
            {
                return null;
            }

            // CardExpiration goes through DateTime.TryParse under the current culture, and only
            // its month and year are kept. A string that does not parse, or null, leaves both null
            // instead of throwing.
            var exporationDate = DateTime.TryParse(chargifyPaymentMethod.CardExpiration, out var parsedDate);
            int? exporationMonth = null;
            int? exporationYear = null;
            if (exporationDate)
            {
                exporationMonth = parsedDate.Month;
                exporationYear = parsedDate.Year;
            }

            return new PaymentPlanPaymentMethodModel 
            {
                PaymentType = chargifyPaymentMethod.Type,
                CardType = chargifyPaymentMethod.CardBrand,
                MaskedCardNumber = chargifyPaymentMethod.MaskedCardNumber,
                ExpirationMonth = exporationMonth,
                ExpirationYear = exporationYear,
            };
        }

        /// <summary>
        /// Callers must handle null, which comes back for any subscription not on the
        /// "pro_payment_plan" product or whose state is neither "on_hold" nor "canceled". The
        /// customer is mapped before these checks, so that call runs even for subscriptions that
        /// end up rejected. When no metadata is supplied, it is fetched by subscription id.
        /// </summary>
        public async Task<PaymentPlanModel> MapAsync(
            SubscriptionModel chargifySubscription,
            PaymentPlanMetadataModel metadata = null
        )
        {
            var customer = await this.customerMapper.MapAsync(chargifySubscription.Customer).ConfigureAwait(false);

            if (chargifySubscription.Product.Handle != "pro_payment_plan")
            {
                return null;
            }

            if (chargifySubscription.State != "on_hold" && chargifySubscription.State != "canceled")
            {
                return null;
            }

            // Only accepted subscriptions reach this point, so rejected ones never trigger a
            // metadata fetch.
            if (metadata == null)
            {
                metadata = await GetMetadataAsync(chargifySubscription.Id.ToString()).ConfigureAwait(false);
            }

            var creditCardSummary = await this.creditCardSummaryMapper.MapAsync(chargifySubscription.CreditCard).ConfigureAwait(false);

            // Amounts arrive in cents and are divided as decimals, so the cents survive:
            // BalanceInCents 12345 gives Balance 123.45. CreatedDate prefers the activation time
            // and falls back to the creation time.
            var @do = new PaymentPlanModel
            {
                Id = chargifySubscription.Id.ToString(),
                AggregateInfo = new AggregateInfoModel
                {
                    CreatedDate = chargifySubscription.ActivatedAt ?? chargifySubscription.CreatedAt,
                    LastModifiedDate = chargifySubscription.UpdatedAt
                },
                Customer = customer,
                CreditCard = creditCardSummary,
                Balance = (decimal)chargifySubscription.BalanceInCents / 100,
                CreditBalance = (decimal)chargifySubscription.CreditBalanceInCents / 100,
                PrepaymentBalance = (decimal)chargifySubscription.PrepaymentBalanceInCents / 100,
                PaymentType = chargifySubscription.PaymentType,
                Currency = chargifySubscription.Currency,
                CancelDate = chargifySubscription.CanceledAt,
                NextBillingDate = metadata.FinancedPlanNextChargeDate,
                NextBillingAmount = metadata.FinancedMonthlyPaymentAmount,
                Error = metadata.FinancedPlanError,
                LastFailedChargeDate = metadata.FinancedPlanLastFailedChargeDate,
                ProductSubscriptionId = metadata.ProductSubscriptionId,
            };

            // Status depends on Balance, so it is set after the model is built; for example, a
            // canceled plan with Balance exactly 0 becomes Completed.
            @do.Status = this.GetStatus(chargifySubscription.State, @do.Balance, metadata.FinancedPlanStatus);
            @do.MetadataFinancedPlanCalculatedStatus = metadata.FinancedPlanCalculatedStatus;
            @do.FailedChargeCount = GetFailedChargeCount(metadata.FinancedPlanFailedChargeCount, @do.Status);

            // A completed plan has nothing left to bill, so any next charge date taken from
            // metadata is dropped.
            if (@do.Status == PaymentPlanStatusEnum.Completed)
            {
                @do.NextBillingDate = null;
            }

            // Keeps the failed charge count only for a PastDue plan with a count from 1 to 4; a
            // count of 0 or 5, for example, ends up null. This is the same rule
            // GetFailedChargeCount applies.
            if (@do.FailedChargeCount == null || @do.Status != PaymentPlanStatusEnum.PastDue || @do.FailedChargeCount <=0 || @do.FailedChargeCount >= 5)
            {
                @do.FailedChargeCount = null;
            }

            // Caps the next billing amount at the remaining balance: a metadata amount of 200
            // against a Balance of 123.45 becomes 123.45. A missing amount stays null.
            if (@do.NextBillingAmount.HasValue)
            {
                if (@do.NextBillingAmount.Value > @do.Balance)
                {
                    @do.NextBillingAmount = @do.Balance;
                }
            }

            return @do;
        }

        /// <summary>
        /// Returns the count only when the status is PastDue and the count is between 1 and 4
        /// inclusive. Null, zero, negative, or five and above all give null.
        /// </summary>
        private int? GetFailedChargeCount(int? financedPlanFailedChargeCount, PaymentPlanStatusEnum status)
        {
            if (financedPlanFailedChargeCount == null || status != PaymentPlanStatusEnum.PastDue || financedPlanFailedChargeCount <= 0 || financedPlanFailedChargeCount >=5)
            {
                return null;
            }

            return financedPlanFailedChargeCount.Value;
        }

        /// <summary>
        /// The order of checks matters: a canceled state wins over any metadata status, and only
        /// then are the metadata strings compared exactly and case-sensitively. From MapAsync the
        /// only other state that reaches here is "on_hold", which becomes Active unless metadata
        /// says otherwise. An unknown or missing status string also gives Active.
        /// </summary>
        private PaymentPlanStatusEnum GetStatus(string state, decimal balance, string financedPlanStatus)
        {
            if (state == "canceled")
            {
                if (balance == decimal.Zero)
                {
                    return PaymentPlanStatusEnum.Completed;
                }

                return PaymentPlanStatusEnum.Canceled;
            }

            if (financedPlanStatus == "Past Due")
            {
                return PaymentPlanStatusEnum.PastDue;
            }

            if (financedPlanStatus == "Failed Payment")
            {
                return PaymentPlanStatusEnum.FailedPayment;
            }

            if (financedPlanStatus == "Error")
            {
                return PaymentPlanStatusEnum.Error;
            }

            if (financedPlanStatus == "Collections")
            {
                return PaymentPlanStatusEnum.Collections;
            }

            return PaymentPlanStatusEnum.Active;
        }

        /// <summary>
        /// Parses the id back to a long for the single-subscription metadata read; a non-numeric id
        /// makes long.Parse throw a FormatException.
        /// </summary>
        public async Task<PaymentPlanMetadataModel> GetMetadataAsync(string paymentPlanId)
        {
            var metadataForSubscription = await metadataReader.GetAllMetadataForSubscriptionAsync(long.Parse(paymentPlanId)).ConfigureAwait(false);
            return this.GetMetadata(metadataForSubscription);
        }

        /// <summary>
        /// Reads each field by its metadata key name, using the typed helper for that value, and
        /// the monthly payment amount is parsed with currency symbols ignored. The keys must match
        /// the stored metadata names exactly as written here.
        /// </summary>
        private PaymentPlanMetadataModel GetMetadata(IEnumerable<MetadataModel> metadataForSubscription)
        {
            return new PaymentPlanMetadataModel
            {
                ProductSubscriptionId = metadataReader.GetStringFromMetadata("Product Subscription ID",metadataForSubscription),
                FinancedPlanStatus = metadataReader.GetStringFromMetadata("Financed Plan Status", metadataForSubscription),
                FinancedPlanCalculatedStatus = metadataReader.GetStringFromMetadata("Financed Plan Calculated Status", metadataForSubscription),
                FinancedPlanError = metadataReader.GetStringFromMetadata("Financed Plan Error", metadataForSubscription),
                FinancedPlanNextChargeDate = metadataReader.GetDateTimeFromMetadata("Financed Plan Next Charge Date", metadataForSubscription),
                FinancedPlanLastFailedChargeDate = metadataReader.GetDateTimeFromMetadata("Financed Plan Last Failed Charge Date", metadataForSubscription),
                FinancedMonthlyPaymentAmount = metadataReader.GetDecimalFromMetadataIgnoringCurrencySymbols("Financed Monthly Payment Amount", metadataForSubscription),
                FinancedPlanFailedChargeCount = metadataReader.GetIntFromMetadata("Financed Plan Failed Charge Count", metadataForSubscription)
            };
        }
    }
}

/*
 * Extends the base subscription model with status flags, an access expiration date, bundled
 * subscriptions, payment detail, billing lines and billing-service components. The query handler
 * fills it through the mapper's MapWithDetailsAsync, one subscription at a time. The flags and the
 * date carry custom JSON converters, so those converters, not the default System.Text.Json
 * handling, set how these values are read and written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using ZettaVision.CloudCore.Domain.JsonConverters;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.WebDataViewerLibrary.Models;
using Bratalor.Compass.WebClient.Domain.Common.Models;
using ChargifyModels = Bratalor.Chargify.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public partial class SubscriptionWithDetailsModel : SubscriptionModel
    {
        [JsonConverter(typeof(CustomBooleanConverter))]
        public bool IsDemo { get; set; }
        [JsonConverter(typeof(CustomBooleanConverter))]
        public bool Terminated { get; set; }
        public string Store { get; set; }
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime? AccountAccessExpirationDate { get; set; }
        [JsonConverter(typeof(CustomBooleanConverter))]
        public bool LicenseError { get; set; }
        [JsonConverter(typeof(CustomBooleanConverter))]
        public bool WaitingOnCredentials { get; set; }
        [JsonConverter(typeof(CustomBooleanConverter))]
        public bool WaitingOnPrescription { get; set; }

        /// <summary>
        /// Bundled entries are base models, not detailed ones, so they carry no flags, payment
        /// detail or billing lines of their own.
        /// </summary>
        public List<SubscriptionModel> BundledSubscriptions { get; set; }

        public SubscriptionPaymentDetailModel PaymentDetail { get; set; }

        public IList<BillingLineItemModel> BillingLineItems { get; set; }
        public IList<ChargifyModels.SubscriptionComponentModel> Components { get; set; }
    }
}

/*
 * Supplies the subscription's last modified date and currency, which the aggregate constructor
 * copies when it creates a new import in Running state.
 */
using System;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImport.Commands.Requests
{
    public class SubscriptionServiceCreditNetSuiteImportAddForAggregateRequest : ISubscriptionServiceCreditNetSuiteImportRequest, IAggregateRequest
    {
        public DateTime SubscriptionLastModifiedDate { get; set; } = default;
        public string SubscriptionCurrency { get; set; } = default;
    }
}

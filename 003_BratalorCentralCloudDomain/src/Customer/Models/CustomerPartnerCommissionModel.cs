/*
 * One commission entry: its date, the referral and product it relates to, a status, an amount, and
 * a nullable PaidDate that may be absent.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    public class CustomerPartnerCommissionModel
    {
        public DateTime Date { get; set; }
        public string ReferralName { get; set; }
        public string ProductName { get; set; }
        public string Status { get; set; }
        public CurrencyPriceModel Amount { get; set; }
        public DateTime? PaidDate { get; set; }
    }
}

/*
 * Fills in derived pricing, duration and shipping fields on a registration model in place and
 * returns nothing. AddProperties is the only public entry, and its call order matters. Plan prices
 * and each item's Total are set first, Subtotal sums those, and Total builds on Subtotal. Process
 * duration and the shipping flag are set last.
 */
using System.Collections.Generic;
using System.Linq;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Central.Cloud.Domain.Subscription.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.CalculatedProperties
{
    public class RegistrationPropertyCalculator
    {
        public RegistrationPropertyCalculator()
        {
        }

        public void AddProperties(RegistrationModel model)
        {
            AddPropertiesToPlan(model.Plan);
            AddPropertiesToPhysicalProducts(model.Items);
            AddSubtotal(model);
            AddTotal(model);
            AddPropertiesToProcessInfo(model.ProcessInfo);
            AddShippingRequired(model);
        }

        private void AddShippingRequired(RegistrationModel model)
        {
            // A null Plan counts as no hand cradle, and a null Items list counts as no items, so a
            // bare model gets ShippingRequired false.
            bool includeHandCradle = model.Plan?.IncludeHandCradle ?? false;
            bool hasItems = model.Items?.Any() ?? false;
            model.ShippingRequired = includeHandCradle || hasItems;
        }

        private void AddPropertiesToPlan(RegistrationPlanModel plan)
        {
            if (plan == null) return;

            decimal subscriptionPrice = 0;
            // Any other payment frequency leaves the subscription price at 0 before addons are
            // added.
            if (plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Year)
            {
                // A missing YearPrice counts as 0.
                subscriptionPrice = plan.SoftwareProduct.Subscription.YearPrice.GetValueOrDefault();
            }
            else if (plan.PaymentFrequency == SubscriptionPaymentFrequencyEnum.Month)
            {
                subscriptionPrice = plan.SoftwareProduct.Subscription.MonthPrice;
            }

            if (plan.AddonIds != null && plan.AddonIds.Any())
            {
                foreach (var addonId in plan.AddonIds)
                {
                    // Single throws if an addon id matches no addon, or more than one, in the
                    // product's Addons. A duplicated id in AddonIds adds that addon's price again.
                    var addon = plan.SoftwareProduct.Addons.Single(a => a.Id == addonId);
                    subscriptionPrice += addon.Price;
                }
            }

            plan.SubscriptionPrice = subscriptionPrice;

            decimal initialPrice = 0;

            if (plan.IncludeHandCradle)
            {
                // When the cradle is included but the product has no HandCradle, the initial price
                // stays 0.
                initialPrice = plan.SoftwareProduct.HandCradle?.Price ?? 0;
            }

            // The setup price is added whether or not the cradle is included. Example: cradle 100,
            // setup 50 and monthly price 20 give InitialPrice 150 and Total 170.
            plan.InitialPrice = initialPrice + (plan.SoftwareProduct.Setup?.Price ?? 0);

            plan.Total = plan.SubscriptionPrice + plan.InitialPrice;
        }

        private void AddPropertiesToProcessInfo(RegistrationProcessInfoModel processInfo)
        {
            if (processInfo == null) return;

            // A process with no EndDate is measured up to the current UTC time, so its Duration
            // grows on each call.
            var endDate = processInfo.EndDate ?? System.DateTime.UtcNow;
            processInfo.Duration = endDate - processInfo.StartDate;
        }

        private void AddTotal(RegistrationModel model)
        {
            // A missing shipping method or tax counts as 0, and the discount is subtracted last.
            // Example: Subtotal 170, shipping 10, tax 15 and discount 20 give a Total of 175.
            model.Total = model.Subtotal + (model.Shipping?.Method?.Price ?? 0) + (model.Tax ?? 0) - model.Discount;
        }

        private void AddSubtotal(RegistrationModel model)
        {
            // Reads the item totals and the plan total, so AddPropertiesToPhysicalProducts and
            // AddPropertiesToPlan must run first.
            model.Subtotal = (model.Items?.Sum(i => i.Total) ?? 0) + (model.Plan?.Total ?? 0);
        }

        private void AddPropertiesToPhysicalProducts(IEnumerable<RegistrationItemModel> physicalProducts)
        {
            // A null or empty item list is left untouched.
            if (physicalProducts == null || !physicalProducts.Any()) return;

            foreach (var physicalProduct in physicalProducts)
            {
                AddProperties(physicalProduct);
            }
        }

        private void AddProperties(RegistrationItemModel physicalProduct)
        {
            // Example: a price of 12.50 and a quantity of 3 give a Total of 37.50.
            physicalProduct.Total = physicalProduct.Price * physicalProduct.Quantity;
        }
    }
}

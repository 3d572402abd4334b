/*
 * Fills derived fields on a ShoppingCartModel in place: each item's Total, then Subtotal, then the
 * cart Total, then the process Duration. The order matters, because Subtotal sums the item Totals
 * and Total builds on Subtotal.
 */
namespace Bratalor.Central.Cloud.Domain.ShoppingCart.CalculatedProperties
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Models;

    public class ShoppingCartPropertyCalculator
    {
        public void AddProperties(ShoppingCartModel model)
        {
            AddPropertiesToItems(model.Items);
            AddSubtotal(model);
            AddTotal(model);
            AddPropertiesToProcessInfo(model.ProcessInfo);
        }

        private void AddPropertiesToProcessInfo(ShoppingCartProcessInfoModel processInfo)
        {
            if (processInfo == null)
            {
                return;
            }

            var now = DateTime.UtcNow;
            // When EndDate is null, Duration is measured up to the current UTC time, so it grows
            // on each call while the process is unfinished.
            var end = processInfo.EndDate ?? now;
            processInfo.Duration = end - processInfo.StartDate;
        }

        private void AddTotal(ShoppingCartModel model)
        {
            // Missing shipping price and tax count as 0. For example, subtotal 50 + shipping 5 +
            // no tax − discount 10 = 45. The result is not floored at zero.
            model.Total = model.Subtotal + (model.Shipping?.Method?.Price ?? 0) + (model.Tax ?? 0) - model.Discount;
        }

        private void AddSubtotal(ShoppingCartModel model)
        {
            // A null item list gives a subtotal of 0.
            model.Subtotal = model.Items?.Sum(i => i.Total) ?? 0;
        }

        private void AddPropertiesToItems(IEnumerable<ShoppingCartItemModel> items)
        {
            if (items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                AddProperties(item);
            }
        }

        private void AddProperties(ShoppingCartItemModel item)
        {
            // For example, a price of 9.99 times a quantity of 3 gives 29.97.
            item.Total = item.Price * item.Quantity;
        }
    }
}

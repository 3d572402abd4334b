/*
 * Turns cash-sale records from the legacy accounting cache into this domain's invoice models,
 * either as a full invoice or as a short summary. Map drives the work. It copies header values
 * straight across and hands the customer name, the billing and shipping addresses and the line
 * items to private helpers, each of which builds one part of the model. Those helpers read only
 * their argument, so their order does not matter and no state is shared between calls. The seller
 * block comes from one of two fixed sets of contact details, chosen by the sale's subsidiary.
 */
namespace Bratalor.Central.Cloud.Domain.Invoice
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bratalor.Address.Domain.Common.Models;
    using Bratalor.Address.Domain.Common.Validators;
    using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
    using Bratalor.Central.Cloud.Domain.Common.Models;
    using Bratalor.Central.Cloud.Domain.Invoice.Models;
    using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
    using Bratalor.Chargify.Domain.Common.Models;
    using Bratalor.Chargify.Domain.Component;
    using Bratalor.Chargify.Domain.Component.Queries;
    using Bratalor.Chargify.Domain.Invoice.Models;
    using Bratalor.Chargify.Domain.Product;
    using Bratalor.Chargify.Domain.Product.Queries;
    using Bratalor.LegacyNetSuiteCache.Domain.CachedCashSale.Models;
    using InvoiceModel = Bratalor.Central.Cloud.Domain.Invoice.Models.InvoiceModel;

    public class InvoiceLegacyMapper
    {
        private readonly IPhoneValidator phoneValidator;
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;
        private readonly IComponentWebClient componentWebClient;
        private readonly IProductWebClient productWebClient;
        private readonly ICache cache;
        private readonly StreetAddressValidator streetAddressValidator;

        /// <summary>
        /// Stores each collaborator as passed, without null checks.
        /// </summary>
        public InvoiceLegacyMapper(StreetAddressValidator streetAddressValidator, IPhoneValidator phoneValidator, ISoftwareProductQueryHandler softwareProductQueryHandler, IComponentWebClient componentWebClient, IProductWebClient productWebClient, ICache cache)
        {
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.componentWebClient = componentWebClient;
            this.productWebClient = productWebClient;
            this.cache = cache;
        }

        public InvoiceModel Map(CashSaleModel cashSale)
        {
            // A subsidiary equal to the Ireland value selects the Irish seller details, and any
            // other value gets the default set. Currency falls back to "USD" when the sale has
            // none. Discount is fixed at zero and Status is always "paid", so every mapped invoice
            // reads as settled.
            var model = new InvoiceModel()
            {
                Id = cashSale.Id,
                AggregateInfo = cashSale.AggregateInfo,
                Number = cashSale.Number,
                BratalorInfo = cashSale.Subsidiary == LegacyNetSuiteCache.Domain.Common.Models.SubsidiaryEnum.BratalorIreland ? GetBratalorIrelandInfo() : GetBratalorInfo(),
                Customer = GetCustomer(cashSale),
                Billing = GetBilling(cashSale.BillingAddressFull),
                Shipping = GetShipping(cashSale.ShippingAddressFull),
                Currency = cashSale.Currency?.Name ?? "USD",
                Items = GetItems(cashSale.Items),
                Subtotal = Convert.ToDecimal(cashSale.SubTotal),
                Discount = default(decimal),
                Tax = Convert.ToDecimal(cashSale.Tax),
                Total = Convert.ToDecimal(cashSale.Total),
                Status = "paid",
                TaxId = cashSale.TaxId
            };

            return model;
        }

        public InvoiceSummaryModel MapToSummary(CashSaleModel cashSale)
        {
            // Uses the same Currency and Status fallbacks as Map, so a summary and the full
            // invoice built from one sale show the same currency and status.
            var summary = new InvoiceSummaryModel()
            {
                CustomerId = cashSale.CustomerId,
                Id = cashSale.Id,
                AggregateInfo = cashSale.AggregateInfo,
                Number = cashSale.Number,
                Currency = cashSale.Currency?.Name ?? "USD",
                Total = Convert.ToDecimal(cashSale.Total),
                Status = "paid"
            };

            return summary;
        }

        private IEnumerable<InvoiceItemModel> GetItems(IEnumerable<CashSaleItemModel> items)
        {
            // A null list and an empty list both map to null rather than to an empty list, so
            // consumers must handle a missing Items value.
            if (items == null || !items.Any())
            {
                return null;
            }

            // ToList materializes the projection once, so later enumerations of Items do not call
            // GetItem again.
            return items.Select(i => this.GetItem(i)).ToList();
        }

        private InvoiceItemModel GetItem(CashSaleItemModel item)
        {
            // A missing Amount or Quantity counts as zero, which makes that line's Total zero. For
            // example, Amount 12.5 and Quantity 3 give Price 12.5 and Total 37.5.
            var amount = !item.Amount.HasValue ? decimal.Zero : Convert.ToDecimal(item.Amount.Value);
            var quantity = !item.Quantity.HasValue ? decimal.Zero : Convert.ToDecimal(item.Quantity.Value);

            // Price carries the source Amount and Total is derived as Price times Quantity;
            // RevenueRecognition is never filled for these items.
            var model = new InvoiceItemModel()
            {
                Id = item.ItemId,
                Quantity = quantity,
                Name = item.Description,
                Price = amount,
                Total = amount * quantity,
                RevenueRecognition = null
            };

            return model;
        }

        private InvoiceItemRevenueRecognitionModel GetItemRevenueRecognition(LineItemModel chargifyItem)
        {
            if (chargifyItem.ComponentId.HasValue)
            {
                return null;
            }

            return new InvoiceItemRevenueRecognitionModel() { Start = chargifyItem.PeriodRangeStart, End = chargifyItem.PeriodRangeEnd };
        }

        private async Task<long> GetShippingComponentIdFromCacheAsync()
        {
            var id = await cache.GetOrAddAsync("shippingcomponentid", async () => { return await GetShippingComponentIdAsync().ConfigureAwait(false); }, DateTime.UtcNow.AddMonths(12)).ConfigureAwait(false);
            return id;
        }

        private async Task<long> GetShippingComponentIdAsync()
        {
            var model = await this.componentWebClient.HandleAsync(new ComponentGetByHandleQuery() { Handle = "com_shipping_flat_rate" }).ConfigureAwait(false);
            return model.Id;
        }

        private async Task<long> GetPhysicalProductsOnlyProductIdFromCacheAsync()
        {
            var id = await cache.GetOrAddAsync("physicalproductsonlyproductid", async () => { return await GetPhysicalProductsOnlyProductIdAsync().ConfigureAwait(false); }, DateTime.UtcNow.AddMonths(12)).ConfigureAwait(false);
            return id;
        }

        private async Task<long> GetPhysicalProductsOnlyProductIdAsync()
        {
            var model = await this.productWebClient.HandleAsync(new ProductGetByHandleQuery() { Handle = "pro_physical_products_only" }).ConfigureAwait(false);
            return model.Id;
        }

        private InvoiceShippingModel GetShipping(LegacyNetSuiteCache.Domain.Common.Models.AddressModel shippingAddressFull)
        {
            // Shipping price is fixed at zero. With a null source address, Address, Phone and
            // Addressee all come out null, but the shipping model itself is still created.
            var shipping = new InvoiceShippingModel()
            {
                Price = decimal.Zero,
                Address = this.GetAddress(shippingAddressFull),
                Phone = shippingAddressFull?.Phone,
                Addressee = shippingAddressFull?.Addressee
            };

            return shipping;
        }

        private InvoiceBillingModel GetBilling(LegacyNetSuiteCache.Domain.Common.Models.AddressModel billingAddressFull)
        {
            var address = this.GetAddress(billingAddressFull);
            // A null source address yields a billing model whose Address is null.
            var customer = new InvoiceBillingModel()
            {
                Address = address
            };

            return customer;
        }

        private string GetStringFromCustomFieldsForSubscription(IEnumerable<InvoiceCustomFieldModel> customFields, string customFieldName)
        {
            if (customFields == null || !customFields.Any())
            {
                return null;
            }

            if (string.IsNullOrEmpty(customFieldName))
            {
                return null;
            }

            var customField = customFields.SingleOrDefault(c => c.OwnerType == "Subscription" && c.Name == customFieldName);

            return customField?.Value;
        }

        private Bratalor.Address.Domain.Common.Models.StreetAddressModel GetAddress(LegacyNetSuiteCache.Domain.Common.Models.AddressModel address)
        {
            // Null input returns null, which GetShipping and GetBilling pass through unchanged.
            if (address == null)
            {
                return null;
            }

            // Fields map one to one, with the source State landing in Subdivision and Zip in
            // PostalCode; no validation or normalization happens here.
            return new Bratalor.Address.Domain.Common.Models.StreetAddressModel()
            {
                Line1 = address.Address1,
                Line2 = address.Address2,
                City = address.City,
                Country = address.Country,
                Subdivision = address.State,
                PostalCode = address.Zip
            };
        }

        private InvoiceCustomerModel GetCustomer(CashSaleModel cashSale)
        {
            // The customer name is first reduced to a plain full name and then split into first
            // and last names. A null or empty name leaves both parts null.
            string fullName = GetFullNameFromNSCustomerName(cashSale.CustomerName);

            // Company is always left null.
            var customer = new InvoiceCustomerModel()
            {
                Id = cashSale.CustomerId,
                Name = new PersonNameSummaryModel()
                {
                    FirstName = GetFirstNameFromFullName(fullName),
                    LastName = GetLastNameFromFullName(fullName)
                },
                Company = null
            };

            return customer;
        }

        /// <summary>
        /// Names with no colon are returned whole. For a colon-separated name, only the text before
        /// the first colon is used, and a leading token before the first space in it is dropped.
        /// </summary>
        private string GetFullNameFromNSCustomerName(string customerName)
        {
            if (string.IsNullOrEmpty(customerName))
            {
                return null;
            }

            if (!customerName.Contains(":"))
            {
                return customerName;
            }

            // RemoveEmptyEntries means an input made only of colons, such as ":::", produces no
            // parts, so the original string is returned.
            var parts = customerName.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (!parts.Any())
            {
                return customerName;
            }

            var category = parts.First().Trim();
            // A first segment made only of spaces, as in " : Sub", trims to empty and also falls
            // back to the original string.
            if (string.IsNullOrEmpty(category))
            {
                return customerName;
            }

            // A single word before the colon, as in "Parent : Sub", is returned as is.
            if (!category.Contains(" "))
            {
                return category;
            }

            var categoryParts = category.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (categoryParts.Length < 2)
            {
                return category;
            }

            // The trimmed category starts with its first token, so cutting that token's length
            // leaves the rest. For example, "123 Jane Doe : Sub" gives category "123 Jane Doe",
            // then " Jane Doe", then "Jane Doe" after Trim.
            return category.Substring(categoryParts[0].Length).Trim();
        }

        private string GetFirstNameFromFullName(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }

            // Empty entries are removed and entries are trimmed, so repeated spaces do not create
            // blank names; "Jane  Doe" gives "Jane".
            var nameParts = fullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            var name = nameParts[0];

            return name;
        }

        private string GetLastNameFromFullName(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }

            // When the full name is a single word, the last name equals the first name, so "Cher"
            // gives Cher for both.
            var firstName = this.GetFirstNameFromFullName(fullName);

            if (fullName == firstName)
            {
                return firstName;
            }

            var nameParts = fullName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            // A single word with surrounding spaces fails the equality check above but still
            // splits into one part, so it also returns the first name.
            if (nameParts.Length <= 1)
            {
                return firstName;
            }

            // Every part after the first is joined with single spaces, so "Jane Ann Doe" gives
            // "Ann Doe" and inner runs of spaces collapse.
            var name = nameParts.Skip(1).ToList();

            return string.Join(' ', name);
        }

        private InvoiceBratalorInfoModel GetBratalorIrelandInfo()
        {
            // Fixed seller contact details used when the sale belongs to the Ireland subsidiary.
            return new InvoiceBratalorInfoModel()
            {
                Address = new Address.Domain.Common.Models.StreetAddressModel()
                {
                    Line1 = "1 Example Street",
                    Line2 = null,
                    City = "Dublin",
                    Subdivision = null,
                    Country = "Ireland",
                    PostalCode = "D00 XX00"
                },
                Email = "info@company.example",
                Phone = "+35310000000",
                Url = "www.company.example"
            };
        }

        private InvoiceBratalorInfoModel GetBratalorInfo()
        {
            // Fixed seller contact details used for every other subsidiary.
            return new InvoiceBratalorInfoModel()
            {
                Address = new Address.Domain.Common.Models.StreetAddressModel()
                {
                    Line1 = "100 Example Avenue",
                    Line2 = "Ste. 100",
                    City = "Anytown",
                    Subdivision = "Utah",
                    Country = "United States",
                    PostalCode = "84000"
                },
                Email = "info@company.example",
                Phone = "+15550100000",
                Url = "www.company.example"
            };
        }

    }
}

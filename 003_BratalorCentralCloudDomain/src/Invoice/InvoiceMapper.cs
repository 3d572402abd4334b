using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Invoice.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Models;
using Bratalor.Central.Cloud.Domain.ShippingMethod.Queries;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using Bratalor.Chargify.Domain.Common.Models;
using Bratalor.Chargify.Domain.Component;
using Bratalor.Chargify.Domain.Component.Queries;
using Bratalor.Chargify.Domain.Invoice.Models;
using Bratalor.Chargify.Domain.Product;
using Bratalor.Chargify.Domain.Product.Queries;
using ChargifyInvoiceModel = Bratalor.Chargify.Domain.Invoice.Models.InvoiceModel;
using InvoiceModel = Bratalor.Central.Cloud.Domain.Invoice.Models.InvoiceModel;

namespace Bratalor.Central.Cloud.Domain.Invoice
{
    /// <summary>
    /// Converts Chargify invoice domain models into Central invoice domain models
    /// </summary>
    public class InvoiceMapper
    {
        /// <summary>
        /// The default shipping method ID to use if none can be determined from the Chargify data
        /// </summary>
        private string defaultShippingMethodId = "pri_shipping_flat_rate_domestic_expedited";

        /// <summary>
        /// Provides cached data access
        /// </summary>
        private readonly ICache cache;

        /// <summary>
        /// Web client for accessing chargify component resources
        /// </summary>
        private readonly IComponentWebClient componentWebClient;

        /// <summary>
        /// Validates phone numbers
        /// </summary>
        private readonly IPhoneValidator phoneValidator;

        /// <summary>
        /// Handles physical product queries
        /// </summary>
        private readonly IPhysicalProductQueryHandler physicalProductQueryHandler;

        /// <summary>
        /// Web client for accessing chargify product resources
        /// </summary>
        private readonly IProductWebClient productWebClient;

        /// <summary>
        /// Handles shipping method queries
        /// </summary>
        private readonly IShippingMethodQueryHandler shippingMethodQueryHandler;

        /// <summary>
        /// Validates street addresses
        /// </summary>
        private readonly StreetAddressValidator streetAddressValidator;

        /// <summary>
        /// Handles Software Product queries
        /// </summary>
        private readonly ISoftwareProductQueryHandler softwareProductQueryHandler;

        /// <summary>
        /// Creates a new instance of the <see cref="InvoiceMapper"/> class.
        /// </summary>
        /// <param name="streetAddressValidator">Validates street addresses</param>
        /// <param name="phoneValidator">Validates phone numbers</param>
        /// <param name="softwareProductQueryHandler">Handles software product queries</param>
        /// <param name="componentWebClient">Web client for accessing chargify component resources</param>
        /// <param name="productWebClient">Web client for accessing chargify product resources</param>
        /// <param name="cache">Provides cached data access</param>
        /// <param name="shippingMethodQueryHandler">Handles shipping method queries</param>
        /// <param name="physicalProductQueryHandler">Handles physical product queries</param>
        public InvoiceMapper(StreetAddressValidator streetAddressValidator, IPhoneValidator phoneValidator, 
            ISoftwareProductQueryHandler softwareProductQueryHandler,
            IComponentWebClient componentWebClient, IProductWebClient productWebClient, ICache cache, 
            IShippingMethodQueryHandler shippingMethodQueryHandler, IPhysicalProductQueryHandler physicalProductQueryHandler)
        {
            this.streetAddressValidator = streetAddressValidator;
            this.phoneValidator = phoneValidator;
            this.softwareProductQueryHandler = softwareProductQueryHandler;
            this.componentWebClient = componentWebClient;
            this.productWebClient = productWebClient;
            this.cache = cache;
            this.shippingMethodQueryHandler = shippingMethodQueryHandler;
            this.physicalProductQueryHandler = physicalProductQueryHandler;
        }

        /// <summary>
        /// Maps Chargify invoice models to the Central invoice summary model
        /// </summary>
        /// <param name="chargifyInvoices">The Chargify invoice models to map</param>
        /// <returns>A collection of Central invoice summary models mapped from the Chargify invoice models</returns>
        public IEnumerable<InvoiceSummaryModel> MapAllToSummary(IEnumerable<ChargifyInvoiceModel> chargifyInvoices)
        {
            // A null or empty source yields an empty list rather than null, so callers can
            // enumerate the result without a null check.
            if (chargifyInvoices == null || !chargifyInvoices.Any())
            {
                return new List<InvoiceSummaryModel>();
            }

            List<InvoiceSummaryModel> invoices = new List<InvoiceSummaryModel>();
            foreach (ChargifyInvoiceModel chargifyInvoice in chargifyInvoices)
            {
                InvoiceSummaryModel invoice = MapToSummary(chargifyInvoice);
                // Entries that map to null are dropped, so the result can be shorter than the
                // input.
                if (invoice != null)
                {
                    invoices.Add(invoice);
                }
            }
            return invoices;
        }

        /// <summary>
        /// Maps a Chargify invoice model to the Central invoice summary model
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice to map</param>
        /// <returns>The Central invoice summary model mapped from the Chargify invoice model</returns>
        public InvoiceSummaryModel MapToSummary(ChargifyInvoiceModel chargifyInvoice)
        {
            // The total is net of credits, matching the full invoice mapping. For example, a total
            // of 50.00 with a credit of 20.00 gives 30.00.
            return new InvoiceSummaryModel
            {
                CustomerId = chargifyInvoice.CustomerId.ToString(),
                Id = chargifyInvoice.Uid,
                AggregateInfo = new ZettaVision.CloudCore.Domain.Models.AggregateInfoModel
                {
                    CreatedDate = chargifyInvoice.CreatedAt,
                    LastModifiedDate = chargifyInvoice.UpdatedAt
                },
                Number = chargifyInvoice.Number,

                Currency = chargifyInvoice.Currency,
                Total = chargifyInvoice.TotalAmount - chargifyInvoice.CreditAmount,
                Status = chargifyInvoice.Status
            };
        }

        /// <summary>
        /// Gets the shipping component ID from cache, retrieving it from the web client and adding it to the cache if it is not already present
        /// </summary>
        /// <returns>Shipping component ID from cache</returns>
        internal async Task<long> GetShippingComponentIdFromCacheAsync()
        {
            // The ID is cached for twelve months under a fixed key. Each miss costs an HTTP
            // request to Chargify, and a change to the component in Chargify is only seen once the
            // entry expires.
            return await this.cache
                .GetOrAddAsync("shippingcomponentid", () => this.GetShippingComponentIdAsync(), DateTime.UtcNow.AddMonths(12)).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps a Chargify invoice model to the Central invoice model
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice to map</param>
        /// <returns>The Central invoice model mapped from the Chargify invoice model</returns>
        public async Task<InvoiceModel> MapAsync(ChargifyInvoiceModel chargifyInvoice)
        {
            // Both IDs are resolved before the items and the shipping are mapped, because both
            // steps use them to tell shipping lines and physical-products-only lines apart from
            // the billed items.
            long shippingComponentId = await this.GetShippingComponentIdFromCacheAsync().ConfigureAwait(false);
            long physicalProductsOnlyProductId = await this.GetPhysicalProductsOnlyProductIdFromCacheAsync().ConfigureAwait(false);
            InvoiceBillingModel billing = await this.GetBillingAsync(chargifyInvoice).ConfigureAwait(false);
            InvoiceShippingModel shipping = await this.GetShippingAsync(chargifyInvoice, shippingComponentId).ConfigureAwait(false);
            IEnumerable<PhysicalProductWithDetailsModel> physicalProducts = await this.physicalProductQueryHandler.HandleAsync(new PhysicalProductGetAllWithDetailsFromCacheQuery()).ConfigureAwait(false);
            InvoiceModel model = new InvoiceModel
            {
                Id = chargifyInvoice.Uid,
                AggregateInfo = new ZettaVision.CloudCore.Domain.Models.AggregateInfoModel
                {
                    CreatedDate = chargifyInvoice.CreatedAt,
                    LastModifiedDate = chargifyInvoice.UpdatedAt
                },
                Number = chargifyInvoice.Number,
                BratalorInfo = this.GetBratalorInfo(),
                Customer = this.GetCustomer(chargifyInvoice.Customer),
                Billing = billing,
                Shipping = shipping,
                Currency = chargifyInvoice.Currency,
                Items = this.GetItems(chargifyInvoice, shippingComponentId, physicalProductsOnlyProductId, physicalProducts),
                Subtotal = chargifyInvoice.SubtotalAmount,
                Discount = chargifyInvoice.DiscountAmount == decimal.Zero ? null : chargifyInvoice.DiscountAmount,
                Tax = chargifyInvoice.TaxAmount,
                Total = chargifyInvoice.TotalAmount - chargifyInvoice.CreditAmount,
                Status = chargifyInvoice.Status,
                Credit = chargifyInvoice.CreditAmount,
                Refund = chargifyInvoice.RefundAmount
            };
            // Free shipping is added only when no shipping line was billed and at least one item
            // is physical. If the item list is null, the nullable Any gives null, which
            // GetValueOrDefault turns into false.
            if (model.Shipping == null && (model.Items?.Any(item => item.IsPhysicalProduct)).GetValueOrDefault())
            {
                // Chargify does not include shipping lines for credits or zero charges. This is used to create
                // the free shipping for those instances, specifically to support the commission calculation software
                model.Shipping = await this.GetFreeShippingAsync(chargifyInvoice).ConfigureAwait(false);
            }
            return model;
        }

        /// <summary>
        /// Gets the street address represented by the specified Chargify address
        /// </summary>
        /// <param name="address">The Chargify address model for the street address</param>
        /// <returns>The street address model represented by the Chargify address if it is valid, otherwise null</returns>
        private async Task<StreetAddressModel> GetAddressAsync(AddressModel address)
        {
            // A missing address maps to null instead of throwing, so a billing or shipping model
            // can carry a null address.
            if (address == null)
            {
                return null;
            }
            StreetAddressModel streetAddress = new StreetAddressModel
            {
                Line1 = address.Street,
                Line2 = address.Line2,
                City = address.City,
                Country = address.Country,
                Subdivision = address.State,
                PostalCode = address.Zip
            };
            // An address that fails validation is discarded as null rather than partly kept.
            // Normalization runs only after validation succeeds and changes the model in place.
            if (!await this.streetAddressValidator.IsValidAsync(streetAddress).ConfigureAwait(false))
            {
                return null;
            }
            await this.streetAddressValidator.NormalizeAsync(streetAddress).ConfigureAwait(false);
            return streetAddress;
        }

        /// <summary>
        /// Gets the component ID for the shipping component
        /// </summary>
        /// <returns>The component ID for the shipping component</returns>
        /// <remarks>
        /// This is accomplished by querying Chargify, which means that an HTTP request must be made to the Chargify server.
        /// Therefore, this method should only be used if the component ID really needs to be retrieved from the Chargify server.
        /// </remarks>
        private async Task<long> GetShippingComponentIdAsync()
        {
            // The component is looked up by its fixed handle, so renaming that handle in Chargify
            // breaks this lookup. The result is dereferenced without a null check.
            var component = await this.componentWebClient.HandleAsync(new ComponentGetByHandleQuery
            {
                Handle = "com_shipping_flat_rate"
            }).ConfigureAwait(false);
            return component.Id;
        }

        /// <summary>
        /// Gets the product for the specified Chargify handle
        /// </summary>
        /// <returns>The Chargify Product ID for the specified Chargify handle</returns>
        /// <remarks>
        /// This is accomplished by querying Chargify, which means that an HTTP request must be made to the Chargify server.
        /// Therefore, this method should only be used if the product ID really needs to be retrieved from the Chargify server.
        /// </remarks>
        private async Task<long> GetPhysicalProductsOnlyProductIdAsync()
        {
            // The product is looked up by its fixed handle, and the result is dereferenced without
            // a null check.
            var product = await this.productWebClient.HandleAsync(new ProductGetByHandleQuery
            {
                Handle = "pro_physical_products_only"
            }).ConfigureAwait(false);

            return product.Id;
        }

        /// <summary>
        /// Gets the physical products only product ID from cache, retrieving it from the web client and adding it to the cache if it is not already present
        /// </summary>
        /// <returns>Physical products only product ID from cache</returns>
        private async Task<long> GetPhysicalProductsOnlyProductIdFromCacheAsync()
        {
            return await this.cache
                .GetOrAddAsync("physicalproductsonlyproductid", () => this.GetPhysicalProductsOnlyProductIdAsync(), DateTime.UtcNow.AddMonths(12)).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the shipping information represented by the specified Chargify invoice
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice for the shipping information</param>
        /// <param name="shippingComponentId">The component ID for the shipping component in Chargify</param>
        /// <returns>The shipping information represented by the Chargify invoice if it is valid, otherwise null</returns>
        private async Task<InvoiceShippingModel> GetShippingAsync(ChargifyInvoiceModel chargifyInvoice, long shippingComponentId)
        {
            // Without line items there is no shipping charge to map, so null is returned. Any
            // free-shipping fallback is decided by the caller.
            if (chargifyInvoice.LineItems == null || !chargifyInvoice.LineItems.Any())
            {
                return null;
            }
            // SingleOrDefault throws if more than one line carries the shipping component, so an
            // invoice may bill shipping at most once.
            LineItemModel shippingItem =
                chargifyInvoice.LineItems.SingleOrDefault(i => i.ComponentId == shippingComponentId);
            if (shippingItem == null)
            {
                return null;
            }

            IEnumerable<ShippingMethodSummaryModel> shippingMethodSummaries = await this.shippingMethodQueryHandler
                .HandleAsync(new ShippingMethodGetAllSummariesFromCacheQuery()).ConfigureAwait(false);
            // The method is matched on both the component and the price point, because the price
            // point is what tells shipping methods apart under the one component. SingleOrDefault
            // throws if two configured methods share the same pair.
            ShippingMethodSummaryModel shippingMethodSummary = shippingMethodSummaries.SingleOrDefault(
                m => m.ChargifyComponentId == shippingComponentId && m.ChargifyPricePointId == shippingItem.PricePointId);

            StreetAddressModel shippingAddress = await this.GetAddressAsync(chargifyInvoice.ShippingAddress).ConfigureAwait(false);
            // The price is the unit price, not the line subtotal. When no configured method
            // matches, only the default method ID is filled in.
            InvoiceShippingModel shipping = new InvoiceShippingModel
            {
                Price = shippingItem.UnitPrice,
                Address = shippingAddress,
                Phone = this.GetStringFromCustomFieldsForSubscription(chargifyInvoice.CustomFields, "Shipping Phone"),
                Addressee = this.GetStringFromCustomFieldsForSubscription(chargifyInvoice.CustomFields, "Shipping Addressee"),
                Method = shippingMethodSummary ?? new ShippingMethodSummaryModel
                {
                    Id = defaultShippingMethodId
                }
            };

            return shipping;
        }

        /// <summary>
        /// Gets the free shipping information represented by the specified Chargify invoice
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice for the shipping information</param>
        /// <returns>The free shipping information represented by the Chargify invoice</returns>
        private async Task<InvoiceShippingModel> GetFreeShippingAsync(ChargifyInvoiceModel chargifyInvoice)
        {
            StreetAddressModel shippingAddress = await this.GetAddressAsync(chargifyInvoice.ShippingAddress).ConfigureAwait(false);
            // The price is zero and the method is always the default, because there is no billed
            // line to derive either from. The address, phone and addressee come from the same
            // sources as billed shipping.
            InvoiceShippingModel shipping = new InvoiceShippingModel
            {
                Price = decimal.Zero,
                Address = shippingAddress,
                Phone = this.GetStringFromCustomFieldsForSubscription(chargifyInvoice.CustomFields, "Shipping Phone"),
                Addressee = this.GetStringFromCustomFieldsForSubscription(chargifyInvoice.CustomFields, "Shipping Addressee"),
                Method = new ShippingMethodSummaryModel
                {
                    Id = defaultShippingMethodId
                }
            };
            return shipping;
        }

        /// <summary>
        /// Gets a string value from invoice custom field for the specified custom field name
        /// </summary>
        /// <param name="customFields">The chargify custom fields for the invoice</param>
        /// <param name="customFieldName">The name for custom field</param>
        /// <returns>string value from chargify custom field if it is found, otherwise null</returns>
        private string GetStringFromCustomFieldsForSubscription(IEnumerable<InvoiceCustomFieldModel> customFields, string customFieldName)
        {
            // Missing fields or a missing name give null rather than throwing, so each shipping
            // field is optional.
            if (customFields == null || !customFields.Any())
            {
                return null;
            }

            if (string.IsNullOrEmpty(customFieldName))
            {
                return null;
            }

            // Only fields owned by the subscription are considered. A duplicate name on that owner
            // makes SingleOrDefault throw.
            return customFields.SingleOrDefault(c => c.OwnerType == "Subscription" && c.Name == customFieldName)?.Value;
        }

        /// <summary>
        /// Gets the billing information represented by the specified Chargify invoice
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice for the billing information</param>
        /// <returns>The billing information represented by the Chargify invoice</returns>
        private async Task<InvoiceBillingModel> GetBillingAsync(ChargifyInvoiceModel chargifyInvoice)
        {
            // The billing model is always returned, even when the address is missing or invalid
            // and therefore null.
            StreetAddressModel billingAddress = await this.GetAddressAsync(chargifyInvoice.BillingAddress).ConfigureAwait(false);
            InvoiceBillingModel billing = new InvoiceBillingModel
            {
                Address = billingAddress
            };
            return billing;
        }

        /// <summary>
        /// Gets the customer summary represented by the Chargify customer summary
        /// </summary>
        /// <param name="customer">The Chargify customer summary model to map</param>
        /// <returns>The customer summary represented by the specified Chargify customer summary</returns>
        private InvoiceCustomerModel GetCustomer(CustomerSummaryModel customer)
        {
            // The customer is dereferenced without a null check, so an invoice without customer
            // data throws here.
            return new InvoiceCustomerModel
            {
                Id = customer.ChargifyId.ToString(),
                Name = new PersonNameSummaryModel
                {
                    FirstName = customer.FirstName,
                    LastName = customer.LastName
                },
                Company = customer.Organization
            };
        }

        /// <summary>
        /// Gets Bratalor information for use in invoices
        /// </summary>
        /// <returns>The Bratalor information for use in invoices</returns>
        private InvoiceBratalorInfoModel GetBratalorInfo()
        {
            InvoiceBratalorInfoModel model = new InvoiceBratalorInfoModel
            {
                Address = new StreetAddressModel
                {
                    Line1 = "100 Example Way",
                    Line2 = "Suite 1",
                    City = "Springfield",
                    Subdivision = "Example State",
                    Country = "United States",
                    PostalCode = "00000"
                },
                Email = "info@company.example",
                Phone = "+15550100000",
                Url = "www.company.example"
            };

            return model;
        }

        #region Items

        /// <summary>
        /// Gets the items represented by the specified Chargify invoice
        /// </summary>
        /// <param name="chargifyInvoice">The Chargify invoice for the items</param>
        /// <param name="shippingComponentId">The component ID for the shipping component in Chargify</param>
        /// <param name="physicalProductsOnlyProductId">The product ID for the Physical Products Only product in Chargify</param>
        /// <param name="physicalProducts">A collection of physical products configured in the system</param>
        /// <returns>The items represented by the Chargify invoice if they are valid, otherwise null</returns>
        private IEnumerable<InvoiceItemModel> GetItems(ChargifyInvoiceModel chargifyInvoice, long shippingComponentId, long physicalProductsOnlyProductId, 
            IEnumerable<PhysicalProductWithDetailsModel> physicalProducts)
        {
            // Null rather than an empty list is returned when there is nothing to map. MapAsync
            // handles a null item list.
            if (chargifyInvoice.LineItems == null || !chargifyInvoice.LineItems.Any())
            {
                return null;
            }
            // Exclude shipping, action of chargify decline (for monthly era) and explicitly for physical products only items with no components ID
            List<LineItemModel> items = chargifyInvoice.LineItems.Where(i => i.ComponentId != shippingComponentId)
                .Where(i => !(i.ProductId == physicalProductsOnlyProductId && i.ComponentId == null)).ToList();
            // The filters can remove every line, for example when the invoice holds only shipping,
            // and that case also gives null.
            if (!items.Any())
            {
                return null;
            }
            // ToList materializes the items once, so the physical-product check in MapAsync does
            // not rerun GetItem.
            return items.Select(i => this.GetItem(i, physicalProducts)).ToList();
        }

        /// <summary>
        /// Gets the item represented by the specified Chargify item
        /// </summary>
        /// <param name="chargifyItem">The Chargify item to map</param>
        /// <param name="physicalProducts">A collection of physical products configured in the system</param>
        /// <returns>The item represented by the Chargify item</returns>
        private InvoiceItemModel GetItem(LineItemModel chargifyItem, IEnumerable<PhysicalProductWithDetailsModel> physicalProducts)
        {
            // The total is the line subtotal, and the price is the unit price.
            return new InvoiceItemModel
            {
                Id = chargifyItem.Uid,
                Quantity = chargifyItem.Quantity,
                Name = chargifyItem.Title,
                Price = chargifyItem.UnitPrice,
                Total = chargifyItem.SubtotalAmount,
                RevenueRecognition = this.GetItemRevenueRecognition(chargifyItem),
                ChargifyComponentId = chargifyItem.ComponentId,
                ChargifyProductId = chargifyItem.ProductId,
                IsPhysicalProduct = physicalProducts.Any(p => p.Component.Id == chargifyItem.ComponentId)
            };
        }

        /// <summary>
        /// Gets the revenue recognition for the specified Chargify item
        /// </summary>
        /// <param name="chargifyItem">The Chargify item to get</param>
        /// <returns>The revenue recognition for the specified Chargify item</returns>
        private InvoiceItemRevenueRecognitionModel GetItemRevenueRecognition(LineItemModel chargifyItem)
        {
            // Only product lines, which have no component, carry a revenue recognition period.
            // Component lines get null.
            if (chargifyItem.ComponentId != null)
            {
                return null;
            }
            return new InvoiceItemRevenueRecognitionModel
            {
                Start = chargifyItem.PeriodRangeStart,
                End = chargifyItem.PeriodRangeEnd
            };
        }

        #endregion Items
    }
}

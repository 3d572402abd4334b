/*
 * Stores a cached sales order as an aggregate model with Id, ETag and AggregateInfo. It also holds
 * references to the customer, partner, shipping method, class and billing term, along with
 * addresses, amounts, dates, status and line items. Most scalars are nullable, so an absent value
 * stays null instead of becoming zero.
 */
using Bratalor.LegacyNetSuiteCache.Domain.Common.Models;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.LegacyNetSuiteCache.Domain.CachedSalesOrder.Models;

public class SalesOrderModel : IAggregateModel
{
    public string Id { get; set; }

    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    /// <summary>
    /// Nullable here, unlike ShippingItemModel and VendorModel, where an unset Subsidiary takes the
    /// enum's zero value.
    /// </summary>
    public SubsidiaryEnum? Subsidiary { get; set; }

    public CustomerReferenceModel Customer { get; set; }

    public AddressModel ShippingAddress { get; set; }

    public AddressModel BillingAddress { get; set; }

    public SalesOrderContactInfoModel ContactInfo { get; set; }

    public PartnerReferenceModel Partner { get; set; }

    public ShippingMethodReferenceModel ShippingMethod { get; set; }

    public string Number { get; set; }

    public double? ShippingCost { get; set; }

    public double? HandlingCost { get; set; }

    public DateTime? ShippedDate { get; set; }

    public DateTime? SalesEffectiveDate { get; set; }

    public double? Tax { get; set; }

    public double? Total { get; set; }

    public SalesOrderStatusEnum? Status { get; set; }

    public PaymentMethodTypeEnum? PaymentMethod { get; set; }

    public IEnumerable<SalesOrderItemModel> Items { get; set; }

    public ClassReferenceModel Class { get; set; }

    public BillingTermReferenceModel BillingTerm { get; set; }

    public string SubscriptionId { get; set; }

    public string Memo { get; set; }
}

/*
 * Pricing for the hand-cradle option of a software product: a required price plus the Chargify
 * price point and component ids it maps to.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

public class SoftwareProductHandCradleModel
{
    [Required]
    public decimal Price { get; set; }

    [Required]
    public long ChargifyPricePointId { get; set; }

    [Required]
    public long ChargifyComponentId { get; set; }
}

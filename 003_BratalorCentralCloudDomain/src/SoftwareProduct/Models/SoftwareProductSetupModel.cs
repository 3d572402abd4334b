/*
 * One-off setup charge for a software product: its price and the Chargify component it bills
 * through.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Validators;

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

public class SoftwareProductSetupModel
{
    [Required]
    public decimal Price { get; set; }

    [Required]
    public long ChargifyComponentId { get; set; }
}

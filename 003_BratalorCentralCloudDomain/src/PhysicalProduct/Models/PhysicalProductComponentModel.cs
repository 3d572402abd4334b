/*
 * Describes a component. The command handler accepts a new physical product's Id only if it
 * matches a component's Handle.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Models
{
  public class PhysicalProductComponentModel
  {
    [Required]
    public long Id { get; set; }

    [Required]
    public string Name { get; set; }
    public string Description { get; set; }

    public string Handle { get; set; }
    public long? PricePointId { get; set; }
    public decimal? Price { get; set; }
  }
}

/*
 * Points to a spark scan by account and id only, both marked required.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.Models
{
  using System.ComponentModel.DataAnnotations;

  public class SparkScanReferenceModel
  {
    [Required]
    public string AccountId { get; set; }

    [Required]
    public string Id { get; set; }
  }
}

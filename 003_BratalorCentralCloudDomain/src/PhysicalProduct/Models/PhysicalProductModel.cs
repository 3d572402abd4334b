/*
 * Output model of a physical product, returned by the repository's InsertAsync and UpdateAsync. It
 * mirrors the aggregate's state and adds an ETag and aggregate info, with image value objects
 * shown as MasterAndHtmlImageModel.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Models
{
  public class PhysicalProductModel : IAggregateModel
  {
    public PhysicalProductModel()
    {
      this.InternalOnly = false;
    }

    /// <summary>
    /// The URL-friendly identifier
    /// </summary>
    [Required]
    public string Id { get; set; }

    /// <summary>
    /// Change commands send this value back in the identifier, and the handler rejects the command
    /// if it is missing.
    /// </summary>
    public string ETag { get; set; }

    public AggregateInfoModel AggregateInfo { get; set; }

    public MasterAndHtmlImageModel Image { get; set; }

    public IEnumerable<MasterAndHtmlImageModel> AdditionalImages { get; set; }

    [Required]
    public bool Archived { get; set; }

    [Required]
    public bool InternalOnly { get; set; }

    public IEnumerable<string> CategoryIds { get; set; }

    public IEnumerable<string> RelatedPhysicalProductIds { get; set; }

    public IEnumerable<string> RelatedSoftwareProductIds { get; set; }
  }
}

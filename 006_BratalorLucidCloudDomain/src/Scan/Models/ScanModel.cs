/*
 * Stored form of a scan as returned by the repository, mirroring ScanAggregate's fields plus ETag
 * and AggregateInfo. After an insert, ScanCommandHandler reads its AccountId, ClientId and Remote
 * to mark metrics and update the client.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Models;

public class ScanModel : IAggregateModel
{
    [Required]
    public string AccountId { get; set; }

    [Required]
    public AggregateInfoModel AggregateInfo { get; set; }

    public IEnumerable<string> ShoppingListProductIds { get; set; }

    public IEnumerable<string> CheckedProductIds { get; set; }

    public IEnumerable<string> CheckedSystemIds { get; set; }

    [Required]
    public string ClientId { get; set; }

    public bool? IsClientChild { get; set; }

    [Required]
    public string ETag { get; set; }

    [Required]
    public string Id { get; set; }

    [Required]
    public bool Remote { get; set; }
}

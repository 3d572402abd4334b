/*
 * Carries the new checked product id list, which ScanAggregate.Apply cleans and stores.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

public class ScanChangeCheckedProductIdsRequest : IScanRequest, IAggregateRequest
{
    public IEnumerable<string> CheckedProductIds { get; set; }
}

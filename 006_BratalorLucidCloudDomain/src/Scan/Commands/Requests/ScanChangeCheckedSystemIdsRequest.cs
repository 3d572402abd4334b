/*
 * Carries the new checked system id list, which ScanAggregate.Apply cleans and stores.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

public class ScanChangeCheckedSystemIdsRequest : IScanRequest, IAggregateRequest
{
    public IEnumerable<string> CheckedSystemIds { get; set; }
}

/*
 * Carries the replacement shopping list product ids, which ScanAggregate.Apply cleans and then
 * stores.
 */
using System.Collections.Generic;

using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;

public class ScanChangeShoppingListProductIdsRequest : IScanRequest, IAggregateRequest
{
    public IEnumerable<string> ShoppingListProductIds { get; set; }
}

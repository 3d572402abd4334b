/*
 * Carries the whole combined shopping list. Null or empty clears all three lists in the aggregate.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunChangeShoppingListCombinedRequest : IMethylationProgramRunRequest
    {
        public IEnumerable<string> ShoppingListCombined { get; set; }
    }
}

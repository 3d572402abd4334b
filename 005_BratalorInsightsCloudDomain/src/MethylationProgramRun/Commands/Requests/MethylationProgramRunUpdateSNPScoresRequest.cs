/*
 * Carries the current ShoppingList, possibly null, which the aggregate sends to Results after
 * results or combined-list changes.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunUpdateSNPScoresRequest : IMethylationProgramRunRequest
    {
        public IEnumerable<string> ShoppingList { get; set; }
    }
}

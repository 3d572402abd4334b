/*
 * Wraps a program run list query, so that the same filters can be sent as one object for a count
 * request.
 */
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Queries
{
    public class ProgramRunGetCountQuery
    {
        public ProgramRunGetAllQuery Query { get; set; }
    }
}

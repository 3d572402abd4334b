/*
 * Carries no data; the aggregate passes it straight to its existing results run.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunResultsRunCompletedRequest : IMethylationProgramRunRequest
    {
    }
}

/*
 * Carries an error message that the aggregate passes straight to its existing results run.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunResultsRunErrorRequest : IMethylationProgramRunRequest
    {
        public string Error { get; set; }
    }
}

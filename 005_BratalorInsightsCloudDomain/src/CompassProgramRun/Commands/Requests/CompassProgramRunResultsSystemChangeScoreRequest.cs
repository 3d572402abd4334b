/*
 * Request body holding the single numeric score sent for a run's results.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands.Requests
{
    public class CompassProgramRunResultsSystemChangeScoreRequest
    {
        public double Score { get; set; }
    }
}

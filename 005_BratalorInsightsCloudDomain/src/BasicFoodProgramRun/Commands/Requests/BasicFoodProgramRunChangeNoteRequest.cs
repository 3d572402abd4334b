/*
 * Carries the new note text for a run. Its handler does not reject null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunChangeNoteRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public string Note { get; set; }
    }
}

/*
 * Selects a questionnaire result by Id and optional Version. A null Version skips the handler's
 * lookup of that version.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunChangeQuestionnaireResultVersionRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        [Required]
        public string Id { get; set; }

        public int? Version { get; set; }
    }
}

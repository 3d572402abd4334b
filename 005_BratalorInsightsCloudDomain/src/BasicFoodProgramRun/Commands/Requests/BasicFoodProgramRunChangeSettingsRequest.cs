/*
 * Carries a complete new settings model for a run. Its handler passes it to Apply only after the
 * program run has started.
 */
using ZettaVision.CloudCore.Domain.Requests;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunChangeSettingsRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        [Required]
        public BasicFoodProgramRunSettingsModel Settings { get; set; }
    }
}

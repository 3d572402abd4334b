/*
 * Carries the values used to build a new run aggregate. The create handler fills in the client id,
 * a client context mapped from the loaded client, default settings and the active spark scan id,
 * if any.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunAddForAggregateRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public string ClientId { get; set; }

        public ClientContextModel ClientContext { get; set; }

        [Required]
        public BasicFoodProgramRunSettingsModel Settings { get; set; }

        public string SparkScanId { get; set; }
    }
}

/*
 * Input for saving a questionnaire result; the handler passes ClientContext only to validation and
 * may replace QuestionResults with a filtered copy before building or updating the aggregate.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests
{
    public class QuestionnaireResultAddRequest
        : IQuestionnaireResultRequest, IAggregateRequest
    {
        [Required]
        public int QuestionnaireVersion { get; set; }

        public ClientContextModel? ClientContext { get; set; }

        public IEnumerable<QuestionnaireResultQuestionResultModel>? QuestionResults { get; set; }
    }
}

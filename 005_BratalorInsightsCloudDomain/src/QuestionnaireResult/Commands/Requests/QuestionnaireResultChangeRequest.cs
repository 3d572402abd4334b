/*
 * Built by the command handler from an add request to update an existing aggregate; it carries no
 * client context, and Apply copies its version and answers.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests
{
    public class QuestionnaireResultChangeRequest
        : IQuestionnaireResultRequest, IAggregateRequest
    {
        [Required]
        public int QuestionnaireVersion { get; set; }

        public IEnumerable<QuestionnaireResultQuestionResultModel>? QuestionResults { get; set; }
    }
}

/*
 * Holds only WithheldItemIds; it lacks the Result field that
 * QuestionChangeResultContraindicationWithheldItemIdsRequest carries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionResultChangeContraindicationWithheldItemIdsRequest : IQuestionRequest
    {
        public IEnumerable<string> WithheldItemIds { get; set; }
    }
}

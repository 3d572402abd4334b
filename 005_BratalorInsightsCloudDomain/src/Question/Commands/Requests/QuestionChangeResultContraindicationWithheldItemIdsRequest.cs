/*
 * Holds a result and the withheld item ids for one question; the handler requires Result and
 * forwards both to the contraindication handler.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Question.Commands.Requests
{
    public class QuestionChangeResultContraindicationWithheldItemIdsRequest : IQuestionRequest
    {
        [Required]
        public string Result { get; set; }

        public IEnumerable<string> WithheldItemIds { get; set; }
    }
}

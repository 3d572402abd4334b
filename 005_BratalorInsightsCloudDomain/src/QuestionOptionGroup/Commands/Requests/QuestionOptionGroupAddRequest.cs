/*
 * Carries the name and option ids for adding a group under an id that the caller supplies in the
 * command identifier.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests
{
    public class QuestionOptionGroupAddRequest : IQuestionOptionGroupRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public IEnumerable<string> QuestionOptionIds { get; set; }
    }
}

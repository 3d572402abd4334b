/*
 * Carries the name and option ids for a new group; the create handler assigns the id, so the
 * caller supplies none.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests
{
    public class QuestionOptionGroupCreateRequest : IQuestionOptionGroupRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public IEnumerable<string> QuestionOptionIds { get; set; }
    }
}

/*
 * Carries the full new state used by a change: name, option ids and archived flag, each replacing
 * the stored value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests
{
    public class QuestionOptionGroupChangeRequest : IQuestionOptionGroupRequest
    {
        [Required]
        public string Name { get; set; }

        [Required]
        public IEnumerable<string> QuestionOptionIds { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable bool, so an omitted value stays false and
        /// unarchives the group when applied.
        /// </summary>
        [Required]
        public bool Archived { get; set; }
    }
}

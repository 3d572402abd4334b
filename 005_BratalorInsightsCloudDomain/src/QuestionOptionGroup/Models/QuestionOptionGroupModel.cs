/*
 * Read model returned by the command handler after an insert or update. It carries the group's
 * identity and ETag, its aggregate info, and the same name, option ids and archived flag that the
 * aggregate holds. Archived starts false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models
{
    public class QuestionOptionGroupModel : IAggregateModel
    {
        public QuestionOptionGroupModel()
        {
            Archived = false;
        }

        [Required]
        public string Id { get; set; }

        [Required]
        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public IEnumerable<string> QuestionOptionIds { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

/*
 * Returned by the repository after an insert or update, holding the questionnaire's fields
 * together with its ETag and aggregate info.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireModel : IAggregateModel
    {
        /// <summary>
        /// Uses the same defaults as the aggregate: not archived, with section numbering starting
        /// at 1.
        /// </summary>
        public QuestionnaireModel()
        {
            Archived = false;
            NextSectionId = 1;
        }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<QuestionnaireSectionModel> Sections { get; set; }

        [Required]
        public bool Archived { get; set; }

        /// <summary>
        /// The setter is private, so code outside the class can only read the counter.
        /// </summary>
        [Required]
        public int NextSectionId { get; private set; }
    }
}

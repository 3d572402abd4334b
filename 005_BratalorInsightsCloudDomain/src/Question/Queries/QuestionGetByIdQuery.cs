/*
 * Fetches one question by a required Id, optionally in a given language; validation rejects a
 * null, empty or whitespace Id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetByIdQuery
    {
        #region Properties

        [Identifier("Questions")]
        [Required]
        public string Id { get; set; }

        public string Language { get; set; }

        #endregion
    }

}

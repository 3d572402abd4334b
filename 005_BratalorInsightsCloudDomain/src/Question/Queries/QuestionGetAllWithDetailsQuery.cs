/*
 * Asks for several questions by id, with an optional language; [Required] makes validation reject
 * a null Ids list but not an empty one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Question.Queries
{
    public class QuestionGetAllWithDetailsQuery
    {
        #region Properties

        [Required]
        public IEnumerable<string> Ids { get; set; }

        public string Language { get; set; }

        #endregion
    }

}

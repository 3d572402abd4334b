/*
 * Pairs a question id and a result with their display names and the question's archived flag;
 * every property is marked Required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Models
{
    public class ContraindicationQuestionResultModel
    {
        [Required]
        public string QuestionId { get; set; }

        [Required]
        public bool QuestionArchived { get; set; }

        [Required]
        public string Result { get; set; }

        [Required]
        public string QuestionName { get; set; }

        [Required]
        public string ResultName { get; set; }
    }



}

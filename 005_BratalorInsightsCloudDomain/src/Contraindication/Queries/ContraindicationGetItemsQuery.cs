/*
 * Query for the items linked to one question and result. Both QuestionId and Result are marked
 * Required, and paging defaults to on.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    public class ContraindicationGetItemsQuery
    {
        public ContraindicationGetItemsQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string QuestionId { get; set; }

        [Required]
        public string Result { get; set; }

        public bool Paged { get; set; }
    }
}

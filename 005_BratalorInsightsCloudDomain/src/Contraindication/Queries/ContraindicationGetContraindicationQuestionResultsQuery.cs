/*
 * Query for the question results linked to one withheld item. WithheldItemId is marked Required
 * for data-annotation validation, and paging defaults to on.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Contraindication.Queries
{
    public class ContraindicationGetContraindicationQuestionResultsQuery
    {
        public ContraindicationGetContraindicationQuestionResultsQuery()
        {
            // Callers must set Paged to false explicitly to get an unpaged result.
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string WithheldItemId { get; set; }

        public bool Paged { get; set; }
    }
}

/*
 * Wraps a DistributorProductGetAllQuery in one property marked with the data-annotation Required
 * attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries
{
    public class DistributorProductGetExcelFileQuery
    {
        [Required]
        public DistributorProductGetAllQuery Query { get; set; }
    }
}

/*
 * Wraps a required list query, so an Excel export applies the same filters.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetExcelFileQuery
    {
        [Required]
        public VirtualItemGetAllQuery Query { get; set; }
    }
}

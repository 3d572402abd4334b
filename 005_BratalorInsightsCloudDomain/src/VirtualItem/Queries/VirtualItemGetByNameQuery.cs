/*
 * Queries by item name, which is marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.Queries
{
    public class VirtualItemGetByNameQuery
    {
        [Required]
        public string Name { get; set; }
    }
}

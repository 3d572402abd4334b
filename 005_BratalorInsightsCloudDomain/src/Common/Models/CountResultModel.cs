/*
 * Holds a count together with an optional continuation token. Only Count is marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class CountResultModel
    {
        [Required]
        public long Count { get; set; }

        public string ContinuationToken { get; set; }
    }
}

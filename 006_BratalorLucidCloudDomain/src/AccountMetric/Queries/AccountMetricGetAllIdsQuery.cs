/*
 * Wraps an AccountMetricGetAllQuery as its single property, marked required for data-annotation
 * validation.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountMetric.Queries
{
    using global::System.ComponentModel.DataAnnotations;
    using Bratalor.Lucid.Cloud.Domain.Common.Models;

    public class AccountMetricGetAllIdsQuery
    {
        [Required]
        public AccountMetricGetAllQuery Query { get; set; }
    }
}

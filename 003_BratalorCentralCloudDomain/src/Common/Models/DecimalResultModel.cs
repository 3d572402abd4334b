/*
 * Wraps a single decimal result in an object.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class DecimalResultModel
    {
        public decimal Value { get; set; }
    }
}

/*
 * Wraps a single integer result in an object.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class IntResultModel
    {
        public int Value { get; set; }
    }
}

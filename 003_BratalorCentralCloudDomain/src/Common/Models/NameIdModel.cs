/*
 * Pairs an id with its display name.
 */
namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class NameIdModel
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}

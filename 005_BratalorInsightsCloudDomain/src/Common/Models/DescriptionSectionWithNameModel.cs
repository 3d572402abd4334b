/*
 * Same shape as the description section model plus a Name. No member carries a validation
 * attribute.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class DescriptionSectionWithNameModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool UseBullets { get; set; }
    }
}

/*
 * Plain holder for a text section with an id and a flag for bullet formatting.
 */
namespace Bratalor.Insights.Cloud.Domain.Common.Models
{
    public class DescriptionSectionModel
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public bool UseBullets { get; set; }
    }
}

/*
 * Minimal article view with id, name and archived flag. Required on the bool passes for both
 * values, since a bool is never null.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using System.ComponentModel.DataAnnotations;

    public class ArticleBriefModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

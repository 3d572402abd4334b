/*
 * Holds the URL returned by the image repository after an upload.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using System.ComponentModel.DataAnnotations;

    public class ArticleImageUrlModel
    {
        [Required]
        public string Url { get; set; }
    }
}

/*
 * Full article as returned by the repository and the command handlers, with ETag and AggregateInfo
 * alongside the aggregate's fields.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain.Models;

    public class ArticleModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Name { get; set; }

        public string ThumbnailUrl { get; set; }

        public string Author { get; set; }

        public string Summary { get; set; }
        
        public string Body { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public IEnumerable<string> ImageUrls { get; set; }

        public bool Archived { get; set; }

        public System.DateTime? PublishDate { get; set; }

        /// <summary>
        /// The aggregate does not hold this value; ArticlePropertyCalculator sets it from
        /// PublishDate against the current time.
        /// </summary>
        public bool Published { get; set; }
    }
}

namespace Bratalor.Insights.Cloud.Domain.Article.Models
{
    using System.Collections.Generic;
    using ZettaVision.CloudCore.Domain.Models;

    // This model is used to return lists of articles.
    // We will not return the full article body to 
    // reduce payloads.
    public class ArticleWithoutBodyModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Name { get; set; }

        public string ThumbnailUrl { get; set; }

        public string Author { get; set; }

        public string Summary { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public IEnumerable<string> ImageUrls { get; set; }

        public bool Archived { get; set; }

        public System.DateTime? PublishDate { get; set; }

        public bool Published { get; set; }
    }
}

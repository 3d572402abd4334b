namespace Bratalor.Insights.Cloud.Domain.Article.Commands.Requests
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Empty tags, image URLs, author, body or thumbnail are stored as null by the aggregate.
    /// </summary>
    public class ArticleCreateRequest : IArticleRequest
    {
        [Required]
        public string Name { get; set; }

        public string Author { get; set; }

        [Required]
        public string Summary { get; set; }

        public IEnumerable<string> Tags { get; set; }

        // NOTE this is not thread safe in any way.
        // A better option is to use a seperate level of "properties"
        // for Aggregates. These mutable properties would be updated
        // through a seperate route (PUT). That route would throw on
        // concurrecy issues via OptimisticConcurrencyExceptions.
        // While POST and DELETE would throw via ETag conflicts.
        //
        // For example,
        //      A PUT route would update the article's mutable properties
        //          This includes / thumbnail url, and image urls.
        //      POST and DELETE routes would only use the "local" properties.
        //          This includes / name, author, body, tags, etc.
        public string ThumbnailUrl { get; set; }

        public string Body { get; set; }

        // NOTE see Note on ThumbnailUrl
        public IEnumerable<string> ImageUrls { get; set; }
    }
}

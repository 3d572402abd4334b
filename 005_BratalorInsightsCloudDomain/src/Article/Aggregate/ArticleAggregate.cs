/*
 * Holds one article's state and enforces its rules. Each property setter validates or normalises
 * its input, the public constructor builds a new article from a create request, and three Apply
 * overloads change, publish or unpublish it. Optional fields turn null or empty input into null,
 * while required strings go through RequiredStringValidator. Publishing and archiving exclude each
 * other: an archived article cannot be published, and an article with a publish date cannot be
 * archived.
 */
namespace Bratalor.Insights.Cloud.Domain.Article.Aggregate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bratalor.Insights.Cloud.Domain.Article.Commands;
    using Bratalor.Insights.Cloud.Domain.Article.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.Article.Validators;
    using ZettaVision.CloudCore.Domain;

    public class ArticleAggregate : IAggregate
    {
        private string id;
        private string name;
        private string summary;
        private IEnumerable<string> tags;
        private IEnumerable<string> imageUrls;
        private string body;
        private string thumbnailUrl;
        private string author;

        /// <summary>
        /// Private, so outside code can only create an article through the constructor that runs
        /// every setter's checks.
        /// </summary>
        private ArticleAggregate()
        {
        }

        [Identifier("Articles")]
        public string Id
        {
            get => this.id;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                this.id = value;
            }
        }

        public string Name
        {
            get => this.name;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));

                // The limit is inclusive: 600 characters pass and 601 throw. Author and Summary
                // use the same limit.
                if (value.Length > 600)
                {
                    throw new ArgumentException("Name cannot be longer that 600 characters.");
                }

                this.name = value;
            }
        }

        public string ThumbnailUrl
        {
            get => this.thumbnailUrl;

            private set
            {
                // Null and empty both store null, so an optional URL is either absent or has gone
                // through ArticleImageUrlValidator.
                if (string.IsNullOrEmpty(value))
                {
                    this.thumbnailUrl = null;
                    return;
                }

                ArticleImageUrlValidator.Validate(value, nameof(ThumbnailUrl));

                this.thumbnailUrl = value;
            }
        }

        public string Author
        {
            get => this.author;

            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.author = null;
                    return;
                }

                if (value.Length > 600)
                {
                    throw new ArgumentException("Author cannot be longer that 600 characters.");
                }

                this.author = value;
            }
        }

        public string Summary
        {
            get => this.summary;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Summary));

                if (value.Length > 600)
                {
                    throw new ArgumentException("Summary cannot be longer that 600 characters.");
                }

                this.summary = value;
            }
        }

        public string Body
        {
            get => this.body;

            private set
            {
                // An empty body is stored as null. A non-empty body may hold up to 500,000
                // characters.
                if (string.IsNullOrEmpty(value))
                {
                    this.body = null;
                    return;
                }

                if (value.Length > 500000)
                {
                    throw new ArgumentException("Body cannot be longer that 500,000 characters.");
                }

                this.body = value;
            }
        }

        public IEnumerable<string> Tags
        {
            get => this.tags;

            // Unlike the other properties, this setter is public, so it can be reached without the
            // constructor or Apply.
            set
            {
                // An empty list is stored as null, so readers see null rather than an empty
                // sequence.
                if (value == null || !value.Any())
                {
                    this.tags = null;
                    return;
                }

                // Uses ordinal string equality: ["x","x"] gives 1 distinct against 2 and throws,
                // while ["x","X"] passes.
                if (value.Distinct().Count() != value.Count())
                {
                    throw new InvalidOperationException("Tags must be unique");
                }

                this.tags = value;
            }
        }

        public IEnumerable<string> ImageUrls
        {
            get => this.imageUrls;

            set
            {
                if (value == null || !value.Any())
                {
                    this.imageUrls = null;
                    return;
                }

                // Checks run in order: blank entries, then duplicates, then each URL through
                // ArticleImageUrlValidator. The first failure throws and nothing is stored.
                if (value.Any(u => string.IsNullOrEmpty(u)))
                {
                    throw new ArgumentException("Image urls cannot have blank entries.");
                }

                if (value.Distinct().Count() != value.Count())
                {
                    throw new InvalidOperationException("Image urls must be unique");
                }

                foreach (var u in value)
                {
                    ArticleImageUrlValidator.Validate(u, "imageUrl");
                }

                this.imageUrls = value;
            }
        }

        public bool Archived { get; private set; }

        /// <summary>
        /// A non-null PublishDate marks the article as published or scheduled, whether or not the
        /// date has passed.
        /// </summary>
        public DateTime? PublishDate { get; private set; }

        /// <summary>
        /// Id is set first and the two state fields are reset before the request fields. Any setter
        /// that throws aborts construction, so no half-built article is returned.
        /// </summary>
        public ArticleAggregate(ArticleIdentifier identifier, ArticleCreateRequest request)
        {
            this.Id = identifier.Id;
            this.Archived = false;
            this.PublishDate = null;

            this.Name = request.Name;
            this.Author = request.Author;
            this.Summary = request.Summary;
            this.Tags = request.Tags;
            this.ThumbnailUrl = request.ThumbnailUrl;
            this.Body = request.Body;
            this.ImageUrls = request.ImageUrls;
        }

        /// <summary>
        /// Replaces every editable field with the request's values, so a field left out of the
        /// request is cleared; for example, a missing Body becomes null.
        /// </summary>
        public void Apply(ArticleChangeRequest request)
        {
            // Any non-null PublishDate blocks archiving, even a future one. Archived false is
            // always accepted.
            if (this.PublishDate != null && request.Archived)
            {
                throw new InvalidOperationException("Cannot archive the published article.");
            }

            this.Archived = request.Archived;
            this.Name = request.Name;
            this.Author = request.Author;
            this.Summary = request.Summary;
            this.Tags = request.Tags;
            this.ThumbnailUrl = request.ThumbnailUrl;
            this.Body = request.Body;
            this.ImageUrls = request.ImageUrls;
        }

        public void Apply(ArticlePublishRequest request)
        {
            if (this.Archived)
            {
                throw new InvalidOperationException("Cannot publish an archived article.");
            }

            // Without a date, the article is published one second in the past, so the Published
            // check made right after, which needs PublishDate <= now, already gives true.
            if (request.PublishDate == null)
            {
                this.PublishDate = DateTime.UtcNow.AddSeconds(-1);
                return;
            }

            // A given date is taken as is and may lie in the future. Publishing again simply
            // replaces the date.
            this.PublishDate = request.PublishDate.Value;
        }

        public void Apply(ArticleUnpublishRequest request)
        {
            if (this.PublishDate == null)
            {
                throw new InvalidOperationException("Cannot unpublish an article without a publish date.");
            }

            // Archived is left untouched; it was false while a date was set, because both Apply
            // paths above prevent the two states from combining.
            this.PublishDate = null;
        }
    }
}

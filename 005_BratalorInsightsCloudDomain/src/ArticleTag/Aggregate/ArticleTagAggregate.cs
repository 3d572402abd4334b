/*
 * Holds the write-side state of one article tag: an id and a name that pass
 * RequiredStringValidator, plus three counts that start at zero. The command handler builds it
 * with the public constructor, changes it only through the two Apply overloads, and saves it
 * through the repository.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Aggregate
{
    public class ArticleTagAggregate : IAggregate
    {
        private string name;
        private string id;

        /// <summary>
        /// This path leaves Id and Name unset, so it skips their validation.
        /// </summary>
        private ArticleTagAggregate()
        {
            PublishedCount = 0;
            UnpublishedCount = 0;
            ArchivedCount = 0;
        }

        [Identifier("ArticleTags")]
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Name
        {
            get { return name; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }
        public int PublishedCount { get; private set; }
        public int UnpublishedCount { get; private set; }
        public int ArchivedCount { get; private set; }

        public ArticleTagAggregate(ArticleTagIdentifier identifier, ArticleTagCreateRequest request)
        {
            // The identifier must already hold a generated id, because the create handler sets it
            // before calling this constructor.
            Id = identifier.Id;
            Name = request.Name;
            PublishedCount = 0;
            UnpublishedCount = 0;
            ArchivedCount = 0;
        }

        /// <summary>
        /// Replaces all three counts instead of adding to them. Stored counts of 5, 2 and 1 with a
        /// request of 3, 0 and 0 become 3, 0 and 0.
        /// </summary>
        public void Apply(ArticleTagChangeCountsRequest request)
        {
            PublishedCount = request.PublishedCount;
            UnpublishedCount = request.UnpublishedCount;
            ArchivedCount = request.ArchivedCount;
        }

        /// <summary>
        /// This method is internal, so only code in this assembly can rename a tag, and the Name
        /// setter still validates the new value.
        /// </summary>
        internal void Apply(ArticleTagChangeNameRequest request)
        {
            Name = request.Name;
        }
    }
}

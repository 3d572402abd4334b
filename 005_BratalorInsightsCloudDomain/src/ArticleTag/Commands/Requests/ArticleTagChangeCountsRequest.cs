/*
 * Carries absolute totals that replace a tag's published, unpublished and archived counts. A new
 * request sets all three to zero, so applying it unchanged clears them.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests
{
    public class ArticleTagChangeCountsRequest : IArticleTagRequest, IAggregateRequest
    {
        public ArticleTagChangeCountsRequest()
        {
            PublishedCount = 0;
            UnpublishedCount = 0;
            ArchivedCount = 0;
        }

        [Required]
        public int PublishedCount { get; set; }

        [Required]
        public int UnpublishedCount { get; set; }

        [Required]
        public int ArchivedCount { get; set; }
    }
}

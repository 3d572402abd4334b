/*
 * Carries the new name for an existing tag, and the aggregate's Name setter validates it again.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Commands.Requests
{
    public class ArticleTagChangeNameRequest : IArticleTagRequest, IAggregateRequest
    {
        [Required]
        public string Name { get; set; }
    }
}

/*
 * Read-side shape of an article tag, returned by the repository after insert or update and by the
 * reader for queries. It holds the id, ETag, aggregate info, name and three counts, and the counts
 * default to zero.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ArticleTag.Models
{
    public class ArticleTagModel : IAggregateModel
    {
        public ArticleTagModel()
        {
            PublishedCount = 0;
            UnpublishedCount = 0;
            ArchivedCount = 0;
        }

        [Required]
        public string Id { get; set; }

        [Required]
        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public int PublishedCount { get; set; }

        [Required]
        public int UnpublishedCount { get; set; }

        [Required]
        public int ArchivedCount { get; set; }
    }
}

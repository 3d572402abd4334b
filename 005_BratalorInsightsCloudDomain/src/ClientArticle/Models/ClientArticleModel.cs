/*
 * Read model of one client article, holding the account, client and article ids, the storage id
 * and ETag, aggregate info, a required last-sent date, and a message that validation caps at 600
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientArticle.Models
{
    public class ClientArticleModel: IAggregateModel
    {
        public string AccountId { get; set; }

        public string ClientId { get; set; }

        public string ArticleId { get; set; }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public DateTime LastSentDate { get; set; }

        [MaxLength(600)]
        public string Message { get; set; }
    }
}

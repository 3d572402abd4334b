/*
 * Stored shape of a notification template: id, ETag and aggregate info for persistence, the
 * English subject, plain body and optional HTML body, the placeholder list that translations are
 * checked against, and an archived flag.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Models
{
    public class NotificationTemplateModel : IAggregateModel
    {
        public string? Id { get; set; }

        public string? ETag { get; set; }

        public AggregateInfoModel? AggregateInfo { get; set; }

        [Required]
        public string Subject { get; set; }

        [Required]
        public string Body { get; set; }

        public string? HtmlBody { get; set; }

        public IEnumerable<string>? Placeholders { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}

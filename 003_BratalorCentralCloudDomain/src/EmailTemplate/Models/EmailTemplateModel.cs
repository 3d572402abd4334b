/*
 * The stored view of a template returned by the repository and the queries. AggregateInfo.Version
 * becomes the version reported on a rendered email, and Placeholders limits which dictionary keys
 * are used and which tokens are replaced.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.EmailTemplate.Models
{
    public class EmailTemplateModel : IAggregateModel
    {
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public string Subject { get; set; }
        [Required]
        public string Body { get; set; }
        public IEnumerable<string> Placeholders { get; set; }
        [Required]
        public bool Archived { get; set; }
    }
}

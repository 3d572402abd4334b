/*
 * Read-side shape of a stored agreement as returned by the command and query handlers, carrying
 * id, ETag, aggregate metadata, name, version label, body and archive flag.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Agreement.Models
{
    public class AgreementModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        public string DocumentVersion { get; set; }

        [Required]
        public string Body { get; set; }

        public bool Archived { get; set; }
    }
}

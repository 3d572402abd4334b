/*
 * Shape of a stored client group as returned by the repository and the query handler. Identity,
 * ETag, aggregate info and name are marked required; client ids are optional.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Models
{
    public class ClientGroupModel : IAggregateModel
    {
        [Required]
        public string AccountId { get; set; }
        [Required]
        public string Id { get; set; }
        [Required]
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        [Required]
        public string Name { get; set; }
        public IEnumerable<string> ClientIds { get; set; }
    }
}

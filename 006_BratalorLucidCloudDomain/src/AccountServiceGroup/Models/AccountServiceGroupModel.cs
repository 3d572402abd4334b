/*
 * Read shape of a service group: account, id, ETag and aggregate info are marked required, while
 * Name and ServiceIds carry no such mark and ServiceIds may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models
{
    public class AccountServiceGroupModel : IAggregateModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string ETag { get; set; }

        [Required]
        public string Id { get; set; }

        public string Name { get; set; }

        public IEnumerable<string> ServiceIds { get; set; }
    }
}

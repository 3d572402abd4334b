/*
 * Read model of a mapped distributor record: id, ETag, aggregate info, a required display name,
 * and an archived flag. The optional aliases count as names both in the uniqueness check and in
 * lookups by name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyInsightsDistributor.Models
{
    public class ChargifyInsightsDistributorModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        public IEnumerable<string> Aliases { get; set; }

        public bool Archived { get; set; }
    }
}

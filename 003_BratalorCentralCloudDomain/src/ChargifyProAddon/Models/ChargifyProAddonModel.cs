/*
 * Carries a stored Chargify Pro add-on as read back: id, ETag, aggregate info, name and handle
 * each with an alias list, and the archived flag; Id, Name and Archived are marked Required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Models
{
    public class ChargifyProAddonModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }
        public IEnumerable<string> Aliases { get; set; }

        public string Handle { get; set; }
        public IEnumerable<string> HandleAliases { get; set; }


        [Required]
        public bool Archived { get; set; }
    }
}

/*
 * Read model for one balance product as returned by the repository and query handler. It holds the
 * IAggregateModel fields Id, ETag and AggregateInfo, then Name, Professional, Archived,
 * OnlyShowWithPromotion and optional Aliases. Aliases may be null, and both name checks in this
 * code treat null as having no aliases.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyBalanceProduct.Models
{
    public class ChargifyBalanceProductModel : IAggregateModel
    {
        public ChargifyBalanceProductModel()
        {
            OnlyShowWithPromotion = false;
        }

        // IAggregateModel
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Name { get; set; }

        [Required]
        public bool Professional { get; set; }

        public IEnumerable<string> Aliases { get; set; }

        [Required]
        public bool Archived { get; set; }
                     
        public bool OnlyShowWithPromotion { get; set; }
    }
}

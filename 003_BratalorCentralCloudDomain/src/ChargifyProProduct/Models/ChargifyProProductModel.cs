using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Models
{
    /// <summary>
    /// Read model of a link between a billing product handle and a pro product.
    /// </summary>
    public class ChargifyProProductModel : IAggregateModel
    {
        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Handle { get; set; }

        public IEnumerable<string> HandleAliases { get; set; }

        public bool Archived { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    /// <summary>
    /// Handle may also be one of the link's former handles.
    /// </summary>
    public class ChargifyProProductGetIdByHandleFromCacheQuery
    {
        [Required]
        public string Handle { get; set; }
    }
}

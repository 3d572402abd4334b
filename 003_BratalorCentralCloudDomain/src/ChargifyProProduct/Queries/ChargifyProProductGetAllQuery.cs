/*
 * Query for stored pro product links, narrowed by search text and archived state; it asks for one
 * page by default, and setting Paged false returns every link.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProProduct.Queries
{
    [Identifier("ChargifyProProducts")]
    public class ChargifyProProductGetAllQuery
    {
        public ChargifyProProductGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string SearchText { get; set; }

        public bool? Archived { get; set; }

        public bool Paged { get; set; }
    }
}

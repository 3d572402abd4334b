/*
 * Query for stored add-ons with optional search text and archived filter; Paged starts true, and
 * the handler reads every page itself only when Paged is false.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries
{
    [Identifier("ChargifyProAddons")]
    public class ChargifyProAddonGetAllQuery
    {
        public ChargifyProAddonGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public string SearchText { get; set; }
        public bool? Archived { get; set; }
        public bool Paged { get; set; }

    }
}

/*
 * Looks up one stored add-on by its Id, tagged with the ChargifyProAddons identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries
{
    public class ChargifyProAddonGetByIdQuery
    {
        [Identifier("ChargifyProAddons")]
        public string Id { get; set; }
    }
}

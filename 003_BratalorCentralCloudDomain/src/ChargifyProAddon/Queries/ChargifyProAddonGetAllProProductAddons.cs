/*
 * Asks for the Pro add-on list; OnlyUnmapped starts false, so nothing is filtered out by default.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyProAddon.Queries
{
    public class ChargifyProAddonGetAllProProductAddons
    {
        public ChargifyProAddonGetAllProProductAddons()
        {
            OnlyUnmapped = false;
        }

        public bool OnlyUnmapped { get; set; } 
    }
}

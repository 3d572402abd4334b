/*
 * Empty marker request that selects the metafield-sync command handler.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests
{
    public class ChargifyLucidDistributorUpdateChargifyMetafieldRequest : IChargifyLucidDistributorRequest
    {
    }
}

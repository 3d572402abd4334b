/*
 * Carries no data: applying it to SystemAggregate only sets its Image to null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.System.Commands.Requests
{
    public class SystemRemoveImageRequest : ISystemRequest
    {
    }
}

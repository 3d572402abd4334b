/*
 * Carries no data; the command's identifier names the vector to delete.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Vector.Commands.Requests
{
    public class VectorRemoveRequest : IVectorRequest, IAggregateRequest
    {
    }
}

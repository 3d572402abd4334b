/*
 * Carries the new image that ClientAggregate wraps in a MasterAndHtmlImageValueObject.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeImageRequest : IClientRequest
    {
        public MasterAndHtmlImageModel Image { get; set; }
    }
}

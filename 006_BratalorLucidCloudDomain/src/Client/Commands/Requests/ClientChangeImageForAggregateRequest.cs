/*
 * Carries the image reference that the aggregate wraps as the client's new image.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeImageForAggregateRequest : IClientRequest
    {
        public ImageReferenceModel Image { get; set; }
    }
}

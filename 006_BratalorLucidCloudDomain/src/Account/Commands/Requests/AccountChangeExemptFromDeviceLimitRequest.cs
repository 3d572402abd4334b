/*
 * Carries the new device-limit exemption flag; [Required] on a non-nullable bool passes for both
 * true and false.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeExemptFromDeviceLimitRequest : IAccountRequest, IAggregateRequest
    {
        [Required]
        public bool ExemptFromDeviceLimit { get; set; }
    }
}

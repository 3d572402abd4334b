/*
 * Input for creating an account device: account id, app version and device details, each marked
 * Required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests
{
    public class AccountDeviceCreateRequest : IAccountDeviceRequest, IAggregateRequest
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string AppVersion { get; set; }

        [Required]
        public AccountDeviceDeviceModel Device { get; set; }
    }
}

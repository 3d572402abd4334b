/*
 * Refresh input: a required app version and required device changes, both applied to an existing
 * device aggregate.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests
{
    public class AccountDeviceRefreshRequest : IAccountDeviceRequest, IAggregateRequest
    {
        [Required]
        public string AppVersion { get; set; }

        [Required]
        public AccountDeviceDeviceRefreshRequest Device { get; set; }
    }
}

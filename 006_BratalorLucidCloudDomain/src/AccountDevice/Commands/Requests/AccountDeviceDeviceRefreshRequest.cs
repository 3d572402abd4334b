/*
 * Device fields a refresh may change: OS version and name, neither one required.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Commands.Requests
{
    public class AccountDeviceDeviceRefreshRequest : IAccountDeviceRequest, IAggregateRequest
    {
        public string OSVersion { get; set; }

        public string Name { get; set; }
    }
}

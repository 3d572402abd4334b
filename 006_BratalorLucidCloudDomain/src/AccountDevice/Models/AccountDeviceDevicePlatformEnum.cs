/*
 * Mobile platforms a device can run: iOS or Android.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Models
{
    public enum AccountDeviceDevicePlatformEnum
    {
        iOS,
        Android
    }
}

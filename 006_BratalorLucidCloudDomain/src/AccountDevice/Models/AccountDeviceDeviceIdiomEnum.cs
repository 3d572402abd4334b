/*
 * Device form factors: desktop, phone, tablet, TV, watch.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Models
{
    public enum AccountDeviceDeviceIdiomEnum
    {
        Desktop,
        Phone,
        Tablet,
        TV,
        Watch
    }
}

/*
 * Plain data carrier for what a device reports about itself, with no checks or logic of its own.
 */
namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;

/// <summary>
/// The device itself, as it reports itself.
/// </summary>
public class AccountDeviceDeviceModel
{
    public string Id { get; set; }

    public AccountDeviceDevicePlatformEnum Platform { get; set; }

    public string OSVersion { get; set; }

    public string Name { get; set; }

    public string Model { get; set; }

    public string Manufacturer { get; set; }

    /// <summary>
    /// Nullable, so a device may report no idiom at all.
    /// </summary>
    public AccountDeviceDeviceIdiomEnum? Idiom { get; set; }
}

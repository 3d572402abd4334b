/*
 * Registers account devices by command, reads them back, and checks the id the server builds and
 * the cap on active devices per account. DeviceAsync sends a create request with fixed app and OS
 * values and takes the expected status, so refusals can be tested with the same call.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidAccountDeviceTests
{
    private readonly HostFixture host;

    public LucidAccountDeviceTests(HostFixture host)
    {
        this.host = host;
    }

    private Task<Newtonsoft.Json.Linq.JToken> DeviceAsync(string accountId, string deviceId, int status = 200) =>
        host.CommandAsync("AccountDevice/AccountDeviceCreateRequest", new { }, new
        {
            AccountId = accountId, AppVersion = "2.1", Device = new { Id = deviceId, Platform = "iOS", OSVersion = "17", Name = "Phone " + deviceId },
        }, status);

    [Fact]
    public async Task RegistersADeviceAndReadsItBack()
    {
        var (accountId, _, _) = await host.AccountAsync("dev1");
        var created = await DeviceAsync(accountId, "a");

        // The id joins the account id, the lower-cased platform and the device id, so iOS device a
        // becomes <account>-ios-a.
        Assert.Equal($"{accountId}-ios-a", (string)created["Id"]);
        var read = await host.LucidAsync("AccountDevice/AccountDeviceGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal(("Phone a", "2.1", true), ((string)read["Device"]["Name"], (string)read["AppVersion"], (bool)read["Active"]));
    }

    [Fact]
    public async Task AThirdActiveDeviceIsRefusedUntilOneIsDeactivated()
    {
        var (accountId, _, _) = await host.AccountAsync("dev2");
        var first = await DeviceAsync(accountId, "a");
        await DeviceAsync(accountId, "b");

        // With two active devices, a third is refused with 422, and the error data reports the
        // threshold of 2.
        var refused = await DeviceAsync(accountId, "c", 422);
        Assert.Equal("2", (string)refused["Data"]["AccountDevice.MaximumDevicesPerAccountThreshold"]);
        // Deactivating the first device frees a slot, so c is then accepted and the active list
        // holds b and c.
        await host.CommandAsync("AccountDevice/AccountDeviceDeactivateRequest", new { Id = (string)first["Id"] }, new { });
        await DeviceAsync(accountId, "c");
        var active = await host.LucidAsync("AccountDevice/AccountDeviceGetAllQuery", new { AccountId = accountId, Active = true });
        Assert.Equal(new[] { "b", "c" }, active.Select(d => (string)d["Device"]["Id"]).OrderBy(d => d));
    }
}

/*
 * Adds a device to a device user through the add-or-refresh command. Then reads the user by id and
 * through a get-all by ids, checking that the single call leaves the user with that one device.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidDeviceUserTests
{
    private readonly HostFixture host;

    public LucidDeviceUserTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ADeviceIsAddedToItsUserAndReadBack()
    {
        await host.CommandAsync("DeviceUser/DeviceUserAddOrDeviceAddOrRefreshRequest", new { Id = "device-user" }, new { DeviceId = "phone-1" });
        var user = await host.LucidAsync("DeviceUser/DeviceUserGetByIdQuery", new { Id = "device-user" });
        Assert.Equal("phone-1", (string)user["Devices"].Single()["Id"]);
        Assert.Contains((await host.LucidAsync("DeviceUser/DeviceUserGetAllQuery", new { Ids = new[] { "device-user" } })), u => (string)u["Id"] == "device-user");
    }
}

using Bratalor.Pro.WebClient.Domain;
using Bratalor.Pro.WebClient.Domain.Product.Models;

namespace Backend.Tests;

[Collection("host")]
public class CentralChargifyProProductTests
{
    private readonly HostFixture host;

    public CentralChargifyProProductTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task MapsAProProductToAHandleAndFindsItsIdByHandle()
    {
        var pro = host.App.Services.GetRequiredService<ProStore>();
        // Seeds pp-select straight into the ProStore, so the add request finds it in the Pro
        // catalogue, unlike "missing" in the next test.
        lock (pro) pro.Products.Add(new ProductResponse { Id = "pp-select", Name = "Select" });

        await host.CentralCommandAsync("ChargifyProProduct/ChargifyProProductAddRequest", new { Id = "pp-select" }, new { Handle = "pro_pp-select" });

        Assert.Equal("pp-select", (string)await host.CentralAsync("ChargifyProProduct/ChargifyProProductGetIdByHandleFromCacheQuery", new { Handle = "pro_pp-select" }));
        Assert.Contains(await host.CentralAsync("ChargifyProProduct/ChargifyProProductGetAllProProducts", new { }), p => (string)p["Id"] == "pp-select");
    }

    [Fact]
    public async Task RefusesAProductTheProCatalogueLacks()
    {
        await host.CentralCommandAsync("ChargifyProProduct/ChargifyProProductAddRequest", new { Id = "missing" }, new { Handle = "pro_missing" }, 404);
    }
}

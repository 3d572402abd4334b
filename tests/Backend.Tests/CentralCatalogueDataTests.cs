namespace Backend.Tests;

/// <summary>The jobs that read the billing catalogue and the outside services' data that the program ships (Backend/Data, Backend/appsettings.json).</summary>
[Collection("host")]
public class CentralCatalogueDataTests
{
    private readonly HostFixture host;

    public CentralCatalogueDataTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ListsEverySoftwareProductWithItsPrices()
    {
        var products = await host.OkAsync("/central/SoftwareProduct/SoftwareProductGetAllQuery", new { Currency = "USD" });
        Assert.Equal(11, products.Count());
        var compass2 = products.Single(p => (string)p["Id"] == "compass2");
        Assert.True((decimal)compass2["Subscription"]["MonthPrice"] > 0);
        Assert.NotNull((string)compass2["HandCradle"]["ChargifyPricePointId"]);
    }

    [Fact]
    public async Task ReadsTheShippedCouponOfTheProCompassFamily()
    {
        var coupons = await host.OkAsync("/central/Coupon/CouponGetAllQuery", new { ProductFamilyHandle = "fam_pro_compass" });
        Assert.Contains(coupons, c => (string)c["Code"] == "WELCOME10");
    }
}

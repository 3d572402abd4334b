/*
 * Covers the product routes that rest on the catalogue. A product is added by the id of an
 * existing catalogue component, read back with that component's details, listed beside a shipping
 * method and sold through a shopping cart. A promotion is created and read back, and ids the
 * catalogue lacks are refused.
 */
namespace Backend.Tests;

/// <summary>Physical products over the billing catalogue, the shopping cart that sells them, shipping methods and promotions.</summary>
[Collection("host")]
public class CentralPhysicalProductTests
{
    private readonly HostFixture host;

    public CentralPhysicalProductTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsAProductOfTheCatalogueAndSellsItInACart()
    {
        var (status, _, _) = await host.PostAsync("/central/PhysicalProduct/PhysicalProductAddRequest", new { identifier = new { Id = "com_hand_cradle" }, request = new { CategoryIds = Array.Empty<string>() }, userId = "u1" });
        // The collection shares one host, so the product may already exist there. A 409 is then
        // accepted alongside 200.
        Assert.True(status is 200 or 409);
        var product = await host.OkAsync("/central/PhysicalProduct/PhysicalProductGetByIdWithExpandedDetailsQuery", new { Id = "com_hand_cradle", Currency = "USD" });
        Assert.Equal("com_hand_cradle", (string)product["PhysicalProduct"]["Id"]);
        Assert.Equal("Hand cradle", (string)product["Component"]["Name"]);

        var methods = await host.OkAsync("/central/ShippingMethod/ShippingMethodGetAllQuery", new { Currency = "USD", Country = "US" });
        Assert.Contains(methods, m => (string)m["Id"] == "pri_shipping_ground");

        // The cart names the product by the same component id. The subtotal asserted below, 600,
        // is for these two units.
        var cart = await host.OkAsync("/central/ShoppingCart/ShoppingCartCreateRequest", new { identifier = new { }, request = new { Currency = "USD", Items = new[] { new { Id = "com_hand_cradle", Quantity = 2 } } } });
        var read = await host.OkAsync("/central/ShoppingCart/ShoppingCartGetByIdQuery", new { Id = (string)cart["Id"] });
        Assert.Equal(2, (int)read["Items"][0]["Quantity"]);
        Assert.Equal(600M, (decimal)read["Subtotal"]);
    }

    /// <summary>
    /// Each case names an id the catalogue lacks. An unknown component gives 404 to both the
    /// product add and the cart. A promotion whose family handle and product ids don't match the
    /// catalogue gives 400.
    /// </summary>
    [Theory]
    [InlineData("/central/PhysicalProduct/PhysicalProductAddRequest", "{\"identifier\":{\"Id\":\"com_none\"},\"request\":{}}", 404)]
    [InlineData("/central/ShoppingCart/ShoppingCartCreateRequest", "{\"identifier\":{},\"request\":{\"Currency\":\"USD\",\"Items\":[{\"Id\":\"com_none\",\"Quantity\":1}]}}", 404)]
    [InlineData("/central/Promotion/PromotionCreateRequest", "{\"identifier\":{},\"request\":{\"Name\":\"Odd\",\"ProductFamilyHandle\":\"bratalor\",\"SoftwareProductIds\":[\"evox\"]}}", 400)]
    public async Task RefusesWhatTheCatalogueLacks(string route, string body, int expected)
    {
        var (status, answer, _) = await host.PostAsync(route, Newtonsoft.Json.Linq.JObject.Parse(body));
        // The message carries the actual status and answer, so a failing case shows what the
        // server replied.
        Assert.True(expected == status, $"{status} {answer}");
    }

    [Fact]
    public async Task CreatesAPromotionAndReadsItBack()
    {
        // OkAsync fails the test on any status other than 200, so the promotion's Id can be read
        // from its answer without checks.
        var promotion = await host.OkAsync("/central/Promotion/PromotionCreateRequest", new
        {
            identifier = new { },
            request = new { Name = "Spring trial", ProductFamilyHandle = "fam_pro_compass", AllowPickUp = true, AllowMonthlySubscription = true, SoftwareProductIds = new[] { "balance" }, FreeTrialDays = 14 },
            userId = "u1",
        });
        var read = await host.OkAsync("/central/Promotion/PromotionGetByIdWithDetailsQuery", new { Id = (string)promotion["Id"] });
        Assert.Equal("Spring trial", (string)read["Promotion"]["Name"]);
        Assert.Equal(14, (int)read["Promotion"]["FreeTrialDays"]);
    }
}

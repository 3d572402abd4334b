using Bratalor.Compass.WebClient.Domain;
using Bratalor.Compass.WebClient.Domain.Product.Models;

namespace Backend.Tests;

/// <summary>The Chargify product and distributor areas: each maps a product or distributor of its system to a Chargify name.</summary>
[Collection("host")]
public class CentralChargifyCatalogueTests
{
    private readonly HostFixture host;

    public CentralChargifyCatalogueTests(HostFixture host)
    {
        this.host = host;
    }

    [Theory]
    [InlineData("ChargifyBalanceProduct", "p3")]
    [InlineData("ChargifyCompass5Product", "p2")]
    [InlineData("ChargifyProAddon", "pa1")]
    [InlineData("ChargifyCompass2Product", "cp-2")]
    [InlineData("ChargifyInsightsDistributor", null)]
    [InlineData("ChargifyLucidDistributor", null)]
    public async Task MapsAProductOrDistributorAndReadsItBack(string area, string id)
    {
        // Seeds product cp-2 in the CompassStore taken from the app's services, so the add request
        // below has a Compass product with that id.
        if (area == "ChargifyCompass2Product")
        {
            var compass = host.App.Services.GetRequiredService<CompassStore>();
            lock (compass) compass.Products.Add(new ProductResponse { Id = id, Name = "Compass 2" });
        }

        // Distributor rows pass a null id. The service is chosen by the area name ("Lucid" in the
        // name picks lucid, otherwise insights), and the created distributor's id replaces the
        // null.
        if (area.EndsWith("Distributor"))
        {
            var (_, distributor, _) = await host.PostAsync($"/{(area.Contains("Lucid") ? "lucid" : "insights")}/Distributor/DistributorCreateRequest",
                new { identifier = new { }, request = new { Name = area + " source", Abbreviation = "CD", DescriptionSectionOptionIds = new[] { "1" } }, userId = "u1" });
            id = (string)distributor["Id"];
        }

        // The handle is the area name in lower case, for example ChargifyBalanceProduct gives
        // chargifybalanceproduct. The name is the area plus " plan", which the read below checks.
        await host.CentralCommandAsync($"{area}/{area}AddRequest", new { Id = id }, new { Name = area + " plan", Handle = area.ToLowerInvariant() });

        var read = await host.CentralAsync($"{area}/{area}GetByIdQuery", new { Id = id });
        Assert.Equal(area + " plan", (string)read["Name"]);
    }
}

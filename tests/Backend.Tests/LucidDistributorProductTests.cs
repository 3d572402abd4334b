/*
 * Creates distributor products and reads them together with their distributor, then checks the
 * references a product request must satisfy. DistributorAsync makes a distributor whose only
 * description section option is 1, which limits the section ids a product may use.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidDistributorProductTests
{
    private readonly HostFixture host;

    public LucidDistributorProductTests(HostFixture host)
    {
        this.host = host;
    }

    private async Task<string> DistributorAsync(string name) =>
        (string)(await host.CommandAsync("Distributor/DistributorCreateRequest", new { }, new { Name = name, Abbreviation = name, DescriptionSectionOptionIds = new[] { "1" } }))["Id"];

    [Fact]
    public async Task CreatesAProductAndReadsItWithItsDistributor()
    {
        var distributorId = await DistributorAsync("DP Acme");
        var created = await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = distributorId }, new
        {
            Name = "Calm Tea", Description = "Herbal", Signature = LucidBiomarkerTests.Signature,
            DescriptionSections = new[] { new { Id = "1", Text = "Chamomile" } }
        });

        // The detailed product read joins in the distributor, and the distributor's detailed read
        // lists its products.
        var read = await host.LucidAsync("DistributorProduct/DistributorProductGetByIdWithDetailsQuery", new { DistributorId = distributorId, Id = (string)created["Id"] });
        Assert.Equal("Calm Tea", (string)read["DistributorProduct"]["Name"]);
        Assert.Equal("Chamomile", (string)read["DistributorProduct"]["DescriptionSections"][0]["Text"]);
        Assert.Equal("DP Acme", (string)read["Distributor"]["Name"]);

        var withProducts = await host.LucidAsync("Distributor/DistributorGetByIdWithDetailsQuery", new { Id = distributorId });
        Assert.Equal("Calm Tea", (string)withProducts["Products"][0]["Name"]);
    }

    [Fact]
    public async Task RefusesAnUnknownDistributorANameInUseAndOptionsTheDistributorDoesNotOffer()
    {
        var distributorId = await DistributorAsync("DP Bolt");
        var product = new { Name = "Tonic", Signature = LucidBiomarkerTests.Signature };
        // An unknown distributor gives 404. The first valid create succeeds, and the same name
        // again gives 422.
        await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = "missing" }, product, 404);
        await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = distributorId }, product);
        await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = distributorId }, product, 422);
        // Section option 2 is not among the options this distributor offers, so it gives 404. An
        // unknown category id, c1, also gives 404.
        await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = distributorId },
            new { Name = "Tonic 2", Signature = LucidBiomarkerTests.Signature, DescriptionSections = new[] { new { Id = "2", Text = "Daily" } } }, 404);
        await host.CommandAsync("DistributorProduct/DistributorProductCreateRequest", new { DistributorId = distributorId },
            new { Name = "Tonic 3", Signature = LucidBiomarkerTests.Signature, CategoryIds = new[] { "c1" } }, 404);
    }
}

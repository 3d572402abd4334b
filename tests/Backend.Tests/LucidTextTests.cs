/*
 * Adds English texts and translations through the Lucid routes and checks how the listings filter
 * them. Ids are dotted paths, either appresources.Key or
 * distributors.10.distributorproducts.3.name.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidTextTests
{
    private readonly HostFixture host;

    public LucidTextTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AnEnglishTextIsAddedAndReadBack()
    {
        await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources.Welcome" }, new { Text = "Welcome", Type = "App" });
        var text = await host.LucidAsync("EnglishText/EnglishTextGetByIdQuery", new { Id = "appresources.Welcome" });
        Assert.Equal(("Welcome", "App"), ((string)text["Text"], (string)text["Type"]));
    }

    /// <summary>A distributor's or product's texts are found by their ids: distributors.10 is not distributors.1.</summary>
    [Theory]
    [InlineData("1", null, 0)]
    [InlineData("10", null, 2)]
    [InlineData("10", "3", 1)]
    public async Task TextsOfADistributorOrProduct(string distributorId, string productId, int count)
    {
        // Posts directly and ignores the status, because each case of the theory adds the same two
        // texts again.
        foreach (var product in new[] { "3", "4" })
            await host.PostAsync("/lucid/EnglishText/EnglishTextAddRequest", new { identifier = new { Id = $"distributors.10.distributorproducts.{product}.name" }, request = new { Text = "Name " + product, Type = "DistributorProductName" }, userId = "u1" });
        // Worked cases: distributor 1 matches neither text, because its id differs from 10;
        // distributor 10 matches both texts; distributor 10 with product 3 leaves only one.
        var texts = await host.LucidAsync("EnglishText/EnglishTextGetAllQuery", new { DistributorId = distributorId, DistributorProductId = productId, Types = new[] { "DistributorProductName" } });
        Assert.Equal(count, texts.Count());
    }

    /// <summary>An unpaged listing of a language keeps the machine-translation filter, with and without ids.</summary>
    [Fact]
    public async Task AnUnpagedTranslationListingKeepsTheMachineTranslationFilter()
    {
        foreach (var (key, machine) in new[] { ("FilterMachine", true), ("FilterHuman", false) })
        {
            await host.CommandAsync("EnglishText/EnglishTextAddRequest", new { Id = "appresources." + key }, new { Text = key, Type = "App" });
            // The machine translation is also flagged for review, and the human one is not.
            await host.CommandAsync("TextTranslation/TextTranslationAddRequest", new { Language = "de", Id = "appresources." + key }, new { Text = key + " de", Translate = true, IsMachineTranslation = machine, NeedsReview = machine });
        }

        // This listing is unpaged and filtered to machine translations.
        var all = await host.LucidAsync("TextTranslation/TextTranslationGetAllQuery", new { Language = "de", Paged = false, IsMachineTranslation = true });
        Assert.Contains(all, t => (string)t["Id"] == "appresources.FilterMachine");
        // Every returned item must be a machine translation, not just the one added here.
        Assert.All(all, t => Assert.True((bool)t["IsMachineTranslation"]));
        // When ids are given the filter still applies: of the two ids, only the human translation
        // comes back.
        var byIds = await host.LucidAsync("TextTranslation/TextTranslationGetAllQuery", new { Language = "de", Paged = false, IsMachineTranslation = false, Ids = new[] { "appresources.FilterMachine", "appresources.FilterHuman" } });
        Assert.Equal(new[] { "appresources.FilterHuman" }, byIds.Select(t => (string)t["Id"]));
    }
}

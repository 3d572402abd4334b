namespace Backend.Tests;

[Collection("host")]
public class LucidLanguageTests
{
    private readonly HostFixture host;

    public LucidLanguageTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ListsTheLanguagesAndTheSectionOptions()
    {
        Assert.Contains("de", (await host.LucidAsync("Language/LanguageGetAllIdsQuery", new { })).Select(t => (string)t));
        Assert.Equal("de", (string)(await host.LucidAsync("Language/LanguageGetByIdQuery", new { Id = "de" }))["Id"]);
        await host.LucidAsync("Language/LanguageGetByIdQuery", new { Id = "xx" }, 404);

        var options = await host.LucidAsync("DistributorProductDescriptionSectionOption/DistributorProductDescriptionSectionOptionGetAllQuery", new { Ids = new[] { "2" } });
        Assert.Equal("2", (string)Assert.Single(options)["Id"]);
    }
}

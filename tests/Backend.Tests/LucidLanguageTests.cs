/*
 * Reads the reference lists: languages, description section options, tour images and system
 * categories. Also shows a system category name translated through the English text and
 * translation commands.
 */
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
        // An unknown language id gives 404.
        await host.LucidAsync("Language/LanguageGetByIdQuery", new { Id = "xx" }, 404);

        var options = await host.LucidAsync("DistributorProductDescriptionSectionOption/DistributorProductDescriptionSectionOptionGetAllQuery", new { Ids = new[] { "2" } });
        Assert.Equal("2", (string)Assert.Single(options)["Id"]);
    }

    [Fact]
    public async Task ListsTheTourAndTheSystemCategoriesInTheAskedLanguage()
    {
        Assert.NotEmpty((await host.LucidAsync("Tour/TourGetQuery", new { }))["Images"]);
        // This call is posted raw, with no expected status, so an entry the text sync already
        // added does not fail the test.
        await host.PostAsync("/lucid/EnglishText/EnglishTextAddRequest", new { identifier = new { Id = "systemcategoryoptions.2.name" }, request = new { Text = "Mind", Type = "SystemCategoryOptionName" } }); // unless the text sync added it
        await host.CommandAsync("TextTranslation/TextTranslationAddRequest", new { Language = "de", Id = "systemcategoryoptions.2.name" }, new { Text = "Geest", Translate = true });

        // With the German translation present, de returns it, while the get-all without a language
        // gives the English names Body then Mind for ids 1 and 2.
        Assert.Equal("Geest", (string)(await host.LucidAsync("SystemCategoryOption/SystemCategoryOptionGetByIdQuery", new { Id = "2", Language = "de" }))["Name"]);
        var all = await host.LucidAsync("SystemCategoryOption/SystemCategoryOptionGetAllQuery", new { Ids = new[] { "1", "2" } });
        Assert.Equal(new[] { "Body", "Mind" }, all.Select(o => (string)o["Name"]));
        // Id 9 is not a system category, so the read gives 404.
        await host.LucidAsync("SystemCategoryOption/SystemCategoryOptionGetByIdQuery", new { Id = "9" }, 404);
    }
}

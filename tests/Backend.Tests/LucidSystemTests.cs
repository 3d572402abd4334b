/*
 * Creates a system linked to a biomarker and reads it back with that biomarker's details. It also
 * checks that bad references are refused: an unknown category or biomarker with 404, and a
 * repeated biomarker id with 422.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidSystemTests
{
    private readonly HostFixture host;

    public LucidSystemTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesASystemAndReadsItWithItsBiomarkers()
    {
        var biomarkerId = (string)(await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = "Cortisol Y", Signature = LucidBiomarkerTests.Signature }))["Id"];
        var created = await host.CommandAsync("System/SystemCreateRequest", new { }, new { Name = "Nervous Y", CategoryId = "1", BiomarkerIds = new[] { biomarkerId } });

        var read = await host.LucidAsync("System/SystemGetByIdWithDetailsQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Nervous Y", (string)read["System"]["Name"]);
        Assert.Equal("1", (string)read["System"]["CategoryId"]);
        Assert.Equal("Cortisol Y", (string)read["Biomarkers"][0]["Name"]);
    }

    [Theory]
    [InlineData("99", null, 404)] // not a category option
    [InlineData("1", "missing", 404)]
    [InlineData("1", "dup", 422)] // the same biomarker twice
    public async Task RefusesUnknownReferencesAndRepeatedIds(string categoryId, string biomarkerId, int status)
    {
        // A real biomarker is created in every case because the dup case needs a real id; its name
        // carries the case's values, so each case creates its own biomarker.
        var known = (string)(await host.CommandAsync("Biomarker/BiomarkerCreateRequest", new { }, new { Name = "Known Y " + categoryId + biomarkerId, Signature = LucidBiomarkerTests.Signature }))["Id"];
        // null sends no biomarkers, dup sends the real id twice, and any other value is sent on
        // its own as an unknown id.
        var ids = biomarkerId == null ? null : biomarkerId == "dup" ? new[] { known, known } : new[] { biomarkerId };
        await host.CommandAsync("System/SystemCreateRequest", new { }, new { Name = "Refused Y " + categoryId + biomarkerId, CategoryId = categoryId, BiomarkerIds = ids }, status);
    }
}

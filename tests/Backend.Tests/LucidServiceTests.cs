/*
 * Creates services through the Lucid routes and reads them back with their indications. It checks
 * that unknown indication ids and a malformed url are refused, and uploads and then removes an
 * image. The image steps are chained by ETag, each sending the ETag returned by the step before.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidServiceTests
{
    private readonly HostFixture host;

    public LucidServiceTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAServiceAndReadsItWithItsIndications()
    {
        var indicationId = (string)(await host.CommandAsync("Indication/IndicationCreateRequest", new { }, new { Name = "Tension S" }))["Id"];
        var emotionalIndicationId = (string)(await host.CommandAsync("EmotionalIndication/EmotionalIndicationCreateRequest", new { }, new { Name = "Stress S" }))["Id"];
        var created = await host.CommandAsync("Service/ServiceCreateRequest", new { }, new
        {
            Name = "Massage S", Signature = LucidBiomarkerTests.Signature, IndicationIds = new[] { indicationId },
            EmotionalIndicationIds = new[] { emotionalIndicationId }, EducationalUrl = "https://example.org/massage"
        });

        // The details query resolves the stored indication ids into the indication records and
        // their names.
        var read = await host.LucidAsync("Service/ServiceGetByIdWithDetailsQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Massage S", (string)read["Service"]["Name"]);
        Assert.Equal("https://example.org/massage", (string)read["Service"]["EducationalUrl"]);
        Assert.Equal("Tension S", (string)read["Indications"][0]["Name"]);
        Assert.Equal("Stress S", (string)read["EmotionalIndications"][0]["Name"]);
    }

    /// <summary>
    /// An unknown indication id is not found (404), while a string that is not a url fails
    /// validation (400); in each case the other field is left null.
    /// </summary>
    [Theory]
    [InlineData(new[] { "missing" }, null, 404)]
    [InlineData(null, "not a url", 400)]
    public async Task RefusesUnknownIndicationsAndABadUrl(string[] indicationIds, string url, int status)
    {
        // The name carries the status, so the two cases post different names.
        await host.CommandAsync("Service/ServiceCreateRequest", new { }, new { Name = "Refused S " + status, Signature = LucidBiomarkerTests.Signature, IndicationIds = indicationIds, EducationalUrl = url }, status);
    }

    [Fact]
    public async Task AnUploadedImageIsStoredOnTheService()
    {
        var created = await host.CommandAsync("Service/ServiceCreateRequest", new { }, new { Name = "Sauna S", Signature = LucidBiomarkerTests.Signature });
        const string png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";
        // Stream carries the image as base64 text, and the ETag is the one returned by the create.
        var changed = await host.CommandAsync("Service/ServiceUploadImageRequest", new { Id = (string)created["Id"], ETag = (string)created["ETag"] },
            new { File = new { Stream = png, FileName = "s.png", ContentType = "image/png", Length = 70 } });
        // The upload response is the changed service, whose Image must now have a non-empty Url.
        Assert.False(string.IsNullOrEmpty((string)changed["Image"]?["Url"]));

        // The remove sends the ETag from the upload, not the one from the create.
        var removed = await host.CommandAsync("Service/ServiceRemoveImageRequest", new { Id = (string)created["Id"], ETag = (string)changed["ETag"] }, new { });
        // Removing the image sets Image to JSON null rather than dropping the field.
        Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, removed["Image"].Type);
    }
}

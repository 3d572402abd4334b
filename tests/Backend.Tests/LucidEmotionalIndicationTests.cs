/*
 * Creates an emotional indication by command and finds it again by its exact name through a query,
 * checking that the id and description match.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidEmotionalIndicationTests
{
    private readonly HostFixture host;

    public LucidEmotionalIndicationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnEmotionalIndicationAndFindsItByName()
    {
        var created = await host.CommandAsync("EmotionalIndication/EmotionalIndicationCreateRequest", new { }, new { Name = "Anxiety E", Description = "Worry" });
        var read = await host.LucidAsync("EmotionalIndication/EmotionalIndicationGetByNameQuery", new { Name = "Anxiety E" });
        Assert.Equal((string)created["Id"], (string)read["Id"]);
        Assert.Equal("Worry", (string)read["Description"]);
    }
}

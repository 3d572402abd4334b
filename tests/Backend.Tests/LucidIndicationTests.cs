/*
 * Creates indications and checks three things: reading back, the rule that published and archived
 * exclude each other, and optimistic concurrency. Each change sends the ETag from the previous
 * response, so the steps must run in this order.
 */
namespace Backend.Tests;

[Collection("host")]
public class LucidIndicationTests
{
    private readonly HostFixture host;

    public LucidIndicationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnIndicationAndReadsItBack()
    {
        var created = await host.CommandAsync("Indication/IndicationCreateRequest", new { }, new { Name = "Fatigue I", Description = "Low energy" });
        var read = await host.LucidAsync("Indication/IndicationGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal("Fatigue I", (string)read["Name"]);
        Assert.Equal("Low energy", (string)read["Description"]);
    }

    [Fact]
    public async Task APublishedIndicationCannotBeArchivedAndAnArchivedOneCannotBePublished()
    {
        var created = await host.CommandAsync("Indication/IndicationCreateRequest", new { }, new { Name = "Headache I" });
        var id = (string)created["Id"];
        // Publishing returns a new ETag, and archiving while published is refused with 422.
        var published = await host.CommandAsync("Indication/IndicationChangePublishedRequest", new { Id = id, ETag = (string)created["ETag"] }, new { Published = true });
        await host.CommandAsync("Indication/IndicationChangeRequest", new { Id = id, ETag = (string)published["ETag"] }, new { Name = "Headache I", Archived = true }, 422);

        // After unpublishing, archiving succeeds, and publishing the archived indication is then
        // refused with 422.
        var unpublished = await host.CommandAsync("Indication/IndicationChangePublishedRequest", new { Id = id, ETag = (string)published["ETag"] }, new { Published = false });
        var archived = await host.CommandAsync("Indication/IndicationChangeRequest", new { Id = id, ETag = (string)unpublished["ETag"] }, new { Name = "Headache I", Archived = true });
        await host.CommandAsync("Indication/IndicationChangePublishedRequest", new { Id = id, ETag = (string)archived["ETag"] }, new { Published = true }, 422);

        // A change needs the ETag of the version it changes.
        await host.CommandAsync("Indication/IndicationChangeRequest", new { Id = id }, new { Name = "Headache I" }, 400);
        // The first ETag is stale after these changes and gives 412, whereas sending no ETag at
        // all gives 400.
        await host.CommandAsync("Indication/IndicationChangeRequest", new { Id = id, ETag = (string)created["ETag"] }, new { Name = "Headache I" }, 412);
    }
}

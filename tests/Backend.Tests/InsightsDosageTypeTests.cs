/*
 * Checks dosage types through the shared host: a created type reads back by Id, an unknown Id
 * gives 404, and an unpaged read filtered by Ids returns exactly the listed types.
 */
namespace Backend.Tests;

[Collection("host")]
public class InsightsDosageTypeTests
{
    private readonly HostFixture host;

    public InsightsDosageTypeTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesADosageTypeAndReadsItBack()
    {
        var (status, created, _) = await host.PostAsync("/insights/DosageType/DosageTypeCreateRequest", new { request = new { Name = "Capsule" }, userId = "u1" });
        Assert.Equal(200, status);
        var (readStatus, read, _) = await host.PostAsync("/insights/DosageType/DosageTypeGetByIdQuery", new { Id = (string)created["Id"] });
        Assert.Equal(200, readStatus);
        Assert.Equal("Capsule", (string)read["Name"]);
    }

    [Fact]
    public async Task AnUnknownDosageTypeIsNotFound()
    {
        // An Id that was never created returns 404 instead of an empty body.
        var (status, _, _) = await host.PostAsync("/insights/DosageType/DosageTypeGetByIdQuery", new { Id = "no-such" });
        Assert.Equal(404, status);
    }

    [Fact]
    public async Task AnUnpagedReadByIdsReturnsOnlyThoseDosageTypes()
    {
        var (_, first, _) = await host.PostAsync("/insights/DosageType/DosageTypeCreateRequest", new { request = new { Name = "Drops " + Guid.NewGuid() }, userId = "u1" });
        await host.PostAsync("/insights/DosageType/DosageTypeCreateRequest", new { request = new { Name = "Spray " + Guid.NewGuid() }, userId = "u1" });
        // Both types exist, but only the first is named in Ids, so the result must hold that one
        // Id and no other.
        var (status, read, _) = await host.PostAsync("/insights/DosageType/DosageTypeGetAllQuery", new { Paged = false, Ids = new[] { (string)first["Id"] } });
        Assert.Equal(200, status);
        Assert.Equal(new[] { (string)first["Id"] }, read.Select(t => (string)t["Id"]));
    }
}

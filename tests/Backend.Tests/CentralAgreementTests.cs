/*
 * Drives the central agreement commands. An agreement that is added and then changed keeps its
 * first version readable by number, while the plain query returns the latest. An id with capital
 * letters is refused with status 422.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralAgreementTests
{
    private readonly HostFixture host;

    public CentralAgreementTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsAnAgreementChangesItAndReadsTheFirstVersion()
    {
        // Adding and then changing the same id gives two versions: version 1 carries "Be nice" and
        // DocumentVersion v1, and the later one carries v2.
        await host.CentralCommandAsync("Agreement/AgreementAddRequest", new { Id = "terms" }, new { Name = "Terms", DocumentVersion = "v1", Body = "Be nice" });
        await host.CentralCommandAsync("Agreement/AgreementChangeRequest", new { Id = "terms" }, new { Name = "Terms", DocumentVersion = "v2", Body = "Be kind" });

        // Version 1 must still hold the add's body after the change.
        var first = await host.CentralAsync("Agreement/AgreementGetByIdAndVersionQuery", new { Id = "terms", Version = 1 });
        var current = await host.CentralAsync("Agreement/AgreementGetByIdQuery", new { Id = "terms" });
        Assert.Equal(("terms", "Be nice"), ((string)first["Id"], (string)first["Body"]));
        Assert.Equal("v2", (string)current["DocumentVersion"]);
    }

    [Fact]
    public async Task RefusesAKeyWithCapitals()
    {
        // The trailing 422 is the expected status: the capitalised id "Terms" is refused, while
        // the lowercase "terms" in the test above is accepted.
        await host.CentralCommandAsync("Agreement/AgreementAddRequest", new { Id = "Terms" }, new { Name = "Terms", DocumentVersion = "v1", Body = "x" }, 422);
    }
}

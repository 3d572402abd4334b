/*
 * Adds an e-mail template over HTTP, changes it with the ETag the add returned, and reads both its
 * first version and its current one. A theory checks the statuses returned for a change without an
 * ETag and for an id with capitals and a hyphen.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralEmailTemplateTests
{
    private readonly HostFixture host;

    public CentralEmailTemplateTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsATemplateChangesItAndReadsEachVersion()
    {
        var (status, added, _) = await host.PostAsync("/central/EmailTemplate/EmailTemplateAddRequest",
            new { identifier = new { Id = "tversions" }, request = new { Subject = "Hi {{Name}}", Body = "Hello {{Name}}" }, userId = "u1" });
        Assert.Equal(200, status);
        // Placeholders are the names inside double braces; Name appears in both subject and body
        // but is listed once.
        Assert.Equal(new[] { "Name" }, added["Placeholders"].ToObject<string[]>());

        (status, _, _) = await host.PostAsync("/central/EmailTemplate/EmailTemplateChangeRequest",
            new { identifier = new { Id = "tversions", ETag = (string)added["ETag"] }, request = new { Subject = "Welcome {{Name}}", Body = "Hey {{Name}}" }, userId = "u1" });
        // The change passes the ETag read from the add response; the theory below shows that a
        // change without one gives 400.
        Assert.Equal(200, status);

        // Version 1 still holds the subject given when the template was added, while the plain
        // get-by-id returns the changed subject.
        var (_, first, _) = await host.PostAsync("/central/EmailTemplate/EmailTemplateGetByIdAndVersionQuery", new { Id = "tversions", Version = 1 });
        var (_, current, _) = await host.PostAsync("/central/EmailTemplate/EmailTemplateGetByIdQuery", new { Id = "tversions" });
        Assert.Equal("Hi {{Name}}", (string)first["Subject"]);
        Assert.Equal("Welcome {{Name}}", (string)current["Subject"]);
    }

    [Theory]
    [InlineData("EmailTemplateChangeRequest", "tversions", 400)]
    [InlineData("EmailTemplateAddRequest", "Not-Lower", 422)]
    public async Task RefusesAChangeWithoutETagAndAnIdOtherThanLowerCaseLettersAndDigits(string request, string id, int expected)
    {
        // The change case carries no ETag in its identifier and expects 400. The add case uses an
        // id with upper-case letters and a hyphen and expects 422.
        var (status, _, _) = await host.PostAsync($"/central/EmailTemplate/{request}",
            new { identifier = new { Id = id }, request = new { Subject = "x", Body = "y" }, userId = "u1" });
        Assert.Equal(expected, status);
    }
}

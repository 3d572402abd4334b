/*
 * Adds the servicerequesttemplate e-mail template, posts a service library request, and searches
 * the Outbox for mails with the rendered subject. A second test lists the genders the library
 * request routes offer.
 */
using Stubs.Outbox;

namespace Backend.Tests;

[Collection("host")]
public class CentralLibraryRequestTests
{
    private readonly HostFixture host;

    public CentralLibraryRequestTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>The request goes out through its email template to the receiver of the settings and to the requester.</summary>
    [Fact]
    public async Task MailsAServiceRequestToTheReceiverAndTheRequester()
    {
        // The status of the template add is not checked. ItemType and ServiceName fill the
        // subject, which renders as "Service request: Aura" for this request.
        await host.PostAsync("/central/EmailTemplate/EmailTemplateAddRequest", new { identifier = new { Id = "servicerequesttemplate" }, request = new { Subject = "{{ItemType}} request: {{ServiceName}}", Body = "{{FirstName}} asks for {{ServiceName}}" }, userId = "u1" });

        var (status, _, _) = await host.PostAsync("/central/LibraryRequest/LibraryRequestServiceCreateRequest", new
        {
            identifier = new { },
            request = new { Item = new { Accountname = "Acme", FirstName = "Ann", LastName = "Lee", Email = "ann.library@example.com", PhoneNumber = "+15551234567", ServiceName = "Aura", Description = "Please add" } },
            userId = "u1"
        });

        // The create answers 204 with no body. The mails are then found by their rendered subject,
        // and their recipients are collected.
        Assert.Equal(204, status);
        var sent = host.App.Services.GetRequiredService<Outbox>().Sent.Where(m => m.Subject == "Service request: Aura").Select(m => m.To).ToList();
        Assert.Contains("library-requests@example.com", sent);
        Assert.Contains("ann.library@example.com", sent);
    }

    [Fact]
    public async Task ListsTheGenders()
    {
        var (status, genders, _) = await host.PostAsync("/central/LibraryRequest/LibraryRequestGenderGetAllQuery", new { });
        Assert.Equal(200, status);
        Assert.Contains("Gender Neutral", genders.ToObject<string[]>());
    }
}

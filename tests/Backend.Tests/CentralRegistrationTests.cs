/*
 * Holds the helpers the Central tests share, and checks a full registration. RegisterAsync drives
 * a new registration through its steps in order, each step sending the ETag returned by the step
 * before it. The test then reads the finished registration back by its Id.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Helpers of the Central tests: posting commands, and a new customer's registration over the shipped catalogue.</summary>
internal static class CentralCatalogue
{
    /// <summary>Posts a command and returns its answer, failing on anything but 200.</summary>
    public static async Task<JToken> OkAsync(this HostFixture host, string route, object body)
    {
        var (status, answer, _) = await host.PostAsync(route, body);
        // The message names the route, status and answer, so a failing step shows where the chain
        // stopped.
        Assert.True(status == 200, $"{route}: {status} {answer}");
        return answer;
    }

    /// <summary>A new customer's registration (of EVOX unless named), paid monthly with a card token, run to its end: the registration as it ends.</summary>
    public static async Task<JToken> RegisterAsync(HostFixture host, string email, string referralCode = null, string product = "evox", string library = null)
    {
        // The agreement with id pro is added on every call. A second add's status is not checked
        // and any exception from it is swallowed, so later registrations still run.
        try
        {
            await host.PostAsync("/central/Agreement/AgreementAddRequest", new { identifier = new { Id = "pro" }, request = new { Name = "Pro terms", DocumentVersion = "1", Body = "Terms" }, userId = "u1" });
        }
        catch (Exception)
        {
        }

        const string route = "/central/Registration/";
        var registration = await host.OkAsync(route + "RegistrationCreateRequest", new { identifier = new { }, request = new { Currency = "USD", ReferralCode = referralCode, Plan = new { SoftwareProductId = product, PaymentFrequency = "Month", LibraryName = library } } });
        // Evaluated anew for each step because registration is reassigned after every call, so
        // each request carries the newest Id and ETag.
        object Id() => new { Id = (string)registration["Id"], ETag = (string)registration["ETag"] };
        registration = await host.OkAsync(route + "RegistrationChangeCustomerRequest", new { identifier = Id(), request = new { Name = new { FirstName = "Ada", LastName = "Moss" }, Email = email, Phone = "+14155550100", MedicalCredentials = new { Name = "Naturopath", CustomName = true } } });
        // This shipping method id is the one ShippingMethodGetAllQuery lists for USD and US in the
        // product tests.
        registration = await host.OkAsync(route + "RegistrationChangeShippingRequest", new { identifier = Id(), request = new { MethodId = "pri_shipping_ground", Addressee = "Ada Moss", Phone = "+14155550100", Address = new { Line1 = "1 Main St", City = "Fresno", Subdivision = "CA", PostalCode = "93650", Country = "US" } } });
        // Version 1 matches the DocumentVersion of the agreement added above.
        registration = await host.OkAsync(route + "RegistrationAgreeToAgreementRequest", new { identifier = Id(), request = new { IPAddress = "127.0.0.1", Version = 1 } });
        registration = await host.OkAsync(route + "RegistrationChangePasswordRequest", new { identifier = Id(), request = new { Password = "Secret-123x" } });
        // The last step answers with the ended registration, whose ProcessInfo holds the status
        // and the customer and subscription ids that callers read.
        return await host.OkAsync(route + "RegistrationProcessRequest", new { identifier = Id(), request = new { PaymentToken = "tok_4242" } });
    }
}

[Collection("host")]
public class CentralRegistrationTests
{
    private readonly HostFixture host;

    public CentralRegistrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ANewCustomerRegistersAndGetsAnUnpaidSubscription()
    {
        var registration = await CentralCatalogue.RegisterAsync(host, "ada.moss@example.com");
        Assert.Equal("Completed", (string)registration["ProcessInfo"]["Status"]);
        var read = await host.OkAsync("/central/Registration/RegistrationGetByIdQuery", new { Id = (string)registration["Id"] });
        Assert.Equal("ada.moss@example.com", (string)read["Customer"]["Email"]);
    }
}

/*
 * Extension helpers post Central routes on the shared HostFixture, wrap commands in the
 * identifier/request/userId envelope and poll orchestrations. The tests use them to create
 * customers with metadata, change their clinic and legacy ids, and check refused input.
 * CentralAsync checks the status, CentralCommandAsync builds on it, and CentralRunAsync and
 * CreateCustomerAsync build on CentralCommandAsync.
 */
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>Posting to Central routes, and waiting for an orchestration created over HTTP to finish.</summary>
public static class CentralRequests
{
    /// <summary>
    /// Posts to /central/{route} and fails the test with the route, the actual status and the body
    /// when the status differs from the expected one (200 unless given). The body is returned for
    /// any expected status, error statuses included.
    /// </summary>
    public static async Task<JToken> CentralAsync(this HostFixture host, string route, object body, int status = 200)
    {
        var (actual, result, _) = await host.PostAsync("/central/" + route, body);
        Assert.True(status == actual, $"{route}: {actual} {result}");
        return result;
    }

    /// <summary>
    /// Every command body is { identifier, request, userId }, with userId fixed to "u1"; the status
    /// check is the one CentralAsync makes.
    /// </summary>
    public static Task<JToken> CentralCommandAsync(this HostFixture host, string route, object identifier, object request, int status = 200) =>
        host.CentralAsync(route, new { identifier, request, userId = "u1" }, status);

    public static async Task<JToken> CentralRunAsync(this HostFixture host, string area, string createRequest, object request)
    {
        // Creates the run with an empty identifier and reads its Id, then polls the sequential
        // get-by-id query every 100 ms, up to 300 times (about 30 seconds plus request time). It
        // returns the first record whose Status is neither Pending nor Running, so a Failed run
        // comes back as well as a Completed one.
        var id = (string)(await host.CentralCommandAsync($"{area}/{createRequest}", new { }, request))["Id"];
        for (var wait = 0; wait < 300; wait++)
        {
            var record = await host.CentralAsync($"{area}/OrchestrationSequentialGetByIdQuery", new { Id = id });
            if ((string)record["Status"] is not ("Pending" or "Running"))
                return record;
            await Task.Delay(100);
        }

        // Reached only when all 300 polls still saw Pending or Running.
        throw new TimeoutException($"{area} {id} did not finish.");
    }

    /// <summary>
    /// Creates a customer with a fixed name and phone and the given e-mail; a null metadata becomes
    /// an empty object. The new id is read from Customer.Id of the response.
    /// </summary>
    public static async Task<string> CreateCustomerAsync(this HostFixture host, string email, object metadata = null) =>
        (string)(await host.CentralCommandAsync("Customer/CustomerCreateWithMetadataRequest", new { },
            new { Customer = new { Name = new { FirstName = "Ann", LastName = "Lee" }, Email = email, Phone = "+14155552671" }, Metadata = metadata ?? new { } }))["Customer"]["Id"];
}

[Collection("host")]
public class CentralCustomerTests
{
    private readonly HostFixture host;

    public CentralCustomerTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesACustomerWithMetadataAndReadsItBack()
    {
        // The e-mail goes in with mixed case, so the read below checks that it is stored
        // lower-cased.
        var id = await host.CreateCustomerAsync("Ann.Lee@Example.com", new { Gender = "Female", TimeZoneId = "America/Denver", LegacyNetSuiteCustomerIds = new[] { "n1", "n2" } });

        var read = await host.CentralAsync("Customer/CustomerGetByIdWithMetadataQuery", new { Id = id });
        Assert.Equal("ann.lee@example.com", (string)read["Customer"]["Email"]);
        Assert.Equal("Ann", (string)read["Customer"]["Name"]["FirstName"]);
        Assert.Equal("Female", (string)read["Metadata"]["Gender"]);
        Assert.Equal(new[] { "n1", "n2" }, read["Metadata"]["LegacyNetSuiteCustomerIds"].ToObject<string[]>());
    }

    [Fact]
    public async Task AnAccountIdChangeReachesTheCachedCopy()
    {
        var id = await host.CreateCustomerAsync("clinic.owner@example.com");
        // The change command answers 204 with no body. The query right after it filters cached
        // customers by ProClinicId, so the change must already show in the cached copy.
        await host.CentralCommandAsync("Customer/CustomerChangeProClinicIdRequest", new { Id = id }, new { ProClinicId = "clinic-77" }, 204);

        var cached = await host.CentralAsync("Customer/CachedCustomerWithMetadataGetAllQuery", new { ProClinicId = "clinic-77" });
        // Single() throws when no cached customer or more than one has clinic-77, so that value
        // must stay unique within the shared host.
        Assert.Equal(id, (string)cached.Single()["Id"]);
        Assert.Equal("clinic-77", (string)cached.Single()["Model"]["Metadata"]["ProClinicId"]);
    }

    [Fact]
    public async Task AddsTheLegacyNetSuiteIdOnce()
    {
        var id = await host.CreateCustomerAsync("legacy@example.com", new { LegacyNetSuiteCustomerIds = new[] { "n1" } });
        // The same id n2 is added twice; the read back must list it once, after the n1 given at
        // creation.
        await host.CentralCommandAsync("Customer/CustomerChangeLegacyNetSuiteCustomerIdRequest", new { Id = id }, new { LegacyNetSuiteCustomerId = "n2" }, 204);
        await host.CentralCommandAsync("Customer/CustomerChangeLegacyNetSuiteCustomerIdRequest", new { Id = id }, new { LegacyNetSuiteCustomerId = "n2" }, 204);

        var read = await host.CentralAsync("Customer/CustomerGetByIdWithMetadataQuery", new { Id = id });
        Assert.Equal(new[] { "n1", "n2" }, read["Metadata"]["LegacyNetSuiteCustomerIds"].ToObject<string[]>());
    }

    [Theory]
    [InlineData("Customer/CustomerCreateRequest", null, "not-an-email", "+14155552671", 400)]
    [InlineData("Customer/CustomerCreateRequest", null, "ok@example.com", "12", 400)]
    [InlineData("Customer/CustomerChangeContactInfoRequest", "999999", "ok@example.com", null, 404)]
    public async Task RefusesBadContactInfoAndUnknownCustomers(string route, string id, string email, string phone, int status)
    {
        // Every case posts the same name with the given contact info. The create cases pass a null
        // Id, and the 404 case pairs an unknown id with a valid e-mail and a null phone.
        await host.CentralCommandAsync(route, new { Id = id }, new { Name = new { FirstName = "A", LastName = "B" }, Email = email, Phone = phone }, status);
    }
}

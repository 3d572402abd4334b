/*
 * Runs the per-customer imports into outside systems for a new customer and checks each import's
 * status and outside id. The theory covers Pro, Compass and NetSuite, where the outside id must
 * also appear in the customer's metadata under the same key. The Lucid case first links the
 * customer to a Lucid account, then checks that account for the customer's e-mail.
 */
namespace Backend.Tests;

/// <summary>The per-customer imports into Pro, Compass and NetSuite: each ends Completed with the outside record's id.</summary>
[Collection("host")]
public class CentralCustomerImportTests
{
    private readonly HostFixture host;

    public CentralCustomerImportTests(HostFixture host)
    {
        this.host = host;
    }

    [Theory]
    [InlineData("CustomerProImport", "ProClinicId")]
    [InlineData("CustomerCompassImport", "CompassAccountId")]
    [InlineData("CustomerNetSuiteImport", "NetSuiteCustomerId")]
    public async Task ImportsALiveCustomer(string area, string outsideId)
    {
        var id = await host.CreateCustomerAsync($"{area}@example.com");

        await host.CentralCommandAsync($"{area}/{area}AddRequest", new { Id = id }, new { });

        var read = await host.CentralAsync($"{area}/{area}GetByIdQuery", new { Id = id });
        Assert.Equal("Completed", (string)read["Status"]);
        Assert.False(string.IsNullOrEmpty((string)read[outsideId]));
        var customer = await host.CentralAsync("Customer/CustomerGetByIdWithMetadataQuery", new { Id = id });
        // The metadata query exposes the outside id under the same key as the import record, so
        // one name serves both reads.
        Assert.Equal((string)read[outsideId], (string)customer["Metadata"][outsideId]);
    }

    [Fact]
    public async Task ImportsACustomerIntoItsLucidAccount()
    {
        var (accountId, _, _) = await host.AccountAsync("lucidimport");
        var id = await host.CreateCustomerAsync("lucid.import@example.com");
        // The import targets the account linked here, which is why the import's LucidAccountId
        // must equal accountId below.
        await host.CentralCommandAsync("Customer/CustomerChangeLucidAccountIdRequest", new { Id = id }, new { LucidAccountId = accountId }, 204);

        await host.CentralCommandAsync("CustomerLucidImport/CustomerLucidImportAddRequest", new { Id = id }, new { });

        var read = await host.CentralAsync("CustomerLucidImport/CustomerLucidImportGetByIdQuery", new { Id = id });
        Assert.True((string)read["Status"] == "Completed", read.ToString());
        Assert.Equal(accountId, (string)read["LucidAccountId"]);
        var (_, account, _) = await host.PostAsync("/lucid/Account/AccountGetByIdQuery", new { Id = accountId });
        // Reads the account from the Lucid service itself to see that the import wrote the
        // customer's e-mail there.
        Assert.Equal("lucid.import@example.com", (string)account["Customer"]["Email"]);
    }
}

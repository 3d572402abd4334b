namespace Backend.Tests;

[Collection("host")]
public class CentralInvoiceTests
{
    private readonly HostFixture host;

    public CentralInvoiceTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>A cached legacy invoice (Backend/Data/legacy-netsuite-cache.json) read through Central.</summary>
    [Fact]
    public async Task ReadsALegacyInvoiceFromTheCache()
    {
        var (status, invoice, _) = await host.PostAsync("/central/Invoice/InvoiceGetLegacyByIdQuery", new { LegacyCustomerId = "1001", LegacyId = "5001" });
        Assert.Equal(200, status);
        Assert.Equal("CS-5001", (string)invoice["Number"]);
        Assert.Equal(52.92m, (decimal)invoice["Total"]);
        Assert.Equal("Jane", (string)invoice["Customer"]["Name"]["FirstName"]);
    }

    [Fact]
    public async Task ALegacyInvoiceOfAnotherCustomerIsNotFound()
    {
        var (status, _, _) = await host.PostAsync("/central/Invoice/InvoiceGetLegacyByIdQuery", new { LegacyCustomerId = "1002", LegacyId = "5001" });
        Assert.Equal(404, status);
    }
}

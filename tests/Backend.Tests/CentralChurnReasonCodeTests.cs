using Bratalor.Chargify.Domain;
using Bratalor.Chargify.Domain.ReasonCode;

namespace Backend.Tests;

[Collection("host")]
public class CentralChurnReasonCodeTests
{
    private readonly HostFixture host;

    public CentralChurnReasonCodeTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ListsTheBillingServicesReasonCodesInItsOrder()
    {
        var chargify = host.App.Services.GetRequiredService<ChargifyStore>();
        chargify.Read(() =>
        {
            chargify.ReasonCodes.Add(new ReasonCodeModel { Id = 2, Code = "price", Description = "Too expensive", Position = 2 });
            chargify.ReasonCodes.Add(new ReasonCodeModel { Id = 1, Code = "unused", Description = "Not used", Position = 1 });
            return true;
        });

        var codes = await host.CentralAsync("ChurnReasonCode/ChurnReasonCodeGetAllQuery", new { });
        Assert.Equal(new[] { "unused", "price" }, codes.Select(c => (string)c["Code"]).Take(2));
    }
}

/*
 * Checks that the churn reason code query returns exactly the codes unused and price, in that
 * order, because Assert.Equal on sequences compares order as well as items.
 */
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
        var codes = await host.CentralAsync("ChurnReasonCode/ChurnReasonCodeGetAllQuery", new { });
        Assert.Equal(new[] { "unused", "price" }, codes.Select(c => (string)c["Code"]));
    }
}

namespace Backend.Tests;

[Collection("host")]
public class CentralSubscriptionProImportTests
{
    private readonly HostFixture host;

    public CentralSubscriptionProImportTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>The import query handlers written for these areas answer an unknown id with 404 (the readers give null).</summary>
    [Theory]
    [InlineData("/central/SubscriptionProImport/SubscriptionProImportGetByIdQuery")]
    [InlineData("/central/ReferralBonusImport/ReferralBonusImportGetByIdQuery")]
    [InlineData("/central/InsightsAccountImport/InsightsAccountImportGetByIdQuery")]
    public async Task AnUnknownImportIsNotFound(string route)
    {
        var (status, _, _) = await host.PostAsync(route, new { Id = "no-such-import" });
        Assert.Equal(404, status);
    }
}

/*
 * Follows a referral from a customer's code through a new registration and the referral bonus
 * orchestration into a bonus import. It also checks the search of the detailed bonus listing and
 * the refusal of an unknown code.
 */
using Bratalor.Central.Cloud.Domain.Customer;

namespace Backend.Tests;

[Collection("host")]
public class CentralReferralBonusTests
{
    private readonly HostFixture host;

    public CentralReferralBonusTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>A customer's referral code brings a new registration; the referral bonus run picks it up into a referral bonus import, which pays only Link referrers.</summary>
    [Fact]
    public async Task AReferredRegistrationIsPickedUpByTheReferralBonusRun()
    {
        var referrer = await CentralCatalogue.RegisterAsync(host, "referrer@example.com");
        // The code is computed from the referrer's customer id, the same way a new registrant
        // would receive it.
        var code = CustomerReferralCodeCalculator.GetReferralCode((string)referrer["ProcessInfo"]["CustomerId"]);
        var referred = await CentralCatalogue.RegisterAsync(host, "referred@example.com", code);
        Assert.Equal((string)referrer["ProcessInfo"]["CustomerId"], (string)referred["Referral"]["CustomerId"]);

        // RunAsync polls until the run ends. This area is created through its create route that
        // takes no input.
        var run = await CentralSubscriptionImportOrchestrationTests.RunAsync(host, "ReferralBonusOrchestration", new { }, "OrchestrationCreateWithoutInputRequest");
        Assert.True("Completed" == (string)run["Status"], run.ToString());
        var imports = await host.OkAsync("/central/ReferralBonusImport/ReferralBonusImportGetAllQuery", new { });
        // The import is picked out by the referred registration's id, because other tests on the
        // shared host may have left imports of their own.
        var import = imports.Single(i => (string)i["Referral"]["RegistrationId"] == (string)referred["Id"]);
        Assert.Equal((string)referrer["ProcessInfo"]["CustomerId"], (string)import["CustomerId"]);

        // Bonuses are paid to referrers of a Link business subscription; this referrer has none.
        Assert.Equal("Error", (string)import["Status"]);
        Assert.Contains("Link Subscription not found", (string)import["Error"]["Message"]);
    }

    /// <summary>The detailed listing with search text finds the bonuses of the customers whose e-mail matches it.</summary>
    [Fact]
    public async Task TheDetailedListingFindsABonusByItsCustomersSearchText()
    {
        var owner = await host.CreateCustomerAsync("gale.bonusowner@example.com");
        var referred = await host.CreateCustomerAsync("hal.bonusreferred@example.com");
        // The bonus is added directly rather than by a run, so this listing test depends on no
        // orchestration.
        await host.OkAsync("/central/ReferralBonus/ReferralBonusAddRequest", new
        {
            identifier = new { Id = "rb-search" },
            request = new { Bonus = new { Amount = 25m, Date = DateTime.UtcNow, SubscriptionId = "s-rb", Currency = "USD" }, CustomerId = owner, Referral = new { CustomerId = referred, RegistrationId = "r-rb" }, Type = "LucidPurchase" },
            userId = "u1"
        });
        // A second bonus is owned by the referred customer, with a third customer as its referral.
        // Neither of them has an e-mail containing the search text.
        var other = await host.CreateCustomerAsync("ida.bonusother@example.com");
        await host.OkAsync("/central/ReferralBonus/ReferralBonusAddRequest", new
        {
            identifier = new { Id = "rb-other" },
            request = new { Bonus = new { Amount = 25m, Date = DateTime.UtcNow, SubscriptionId = "s-rb", Currency = "USD" }, CustomerId = referred, Referral = new { CustomerId = other, RegistrationId = "r-rb2" }, Type = "LucidPurchase" },
            userId = "u1"
        });

        // The search text is a fragment of the first owner's e-mail only, so exactly one bonus is
        // expected back.
        var found = await host.OkAsync("/central/ReferralBonus/ReferralBonusGetAllWithDetailsQuery", new { Query = new { SearchText = "gale.bonusowner" } });
        var bonus = Assert.Single(found);
        Assert.Equal("rb-search", (string)bonus["ReferralBonus"]["Id"]);
        Assert.Equal(owner, (string)bonus["Customer"]["Id"]);
    }

    [Fact]
    public async Task AnUnknownReferralCodeIsRefused()
    {
        // The code is built from an id no customer here is given, and the registration is refused
        // with 400.
        var (status, _, _) = await host.PostAsync("/central/Registration/RegistrationCreateRequest", new { identifier = new { }, request = new { Currency = "USD", ReferralCode = CustomerReferralCodeCalculator.GetReferralCode("999999"), Plan = new { SoftwareProductId = "evox", PaymentFrequency = "Month" } } });
        Assert.Equal(400, status);
    }
}

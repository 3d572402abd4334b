/*
 * Builds the records a new customer needs and tests account and administrator creation.
 * LucidAccounts adds extensions on HostFixture. UserAsync inserts a login through the user
 * repository. AccountAsync creates a user, then a distributor, then an account, in that order
 * because the account request names the other two. ClientAsync adds a client to an account.
 * AccountRequest derives the customer and subscription ids from a tag unless they are given, which
 * lets the conflict tests reuse another account's ids.
 */
using Newtonsoft.Json.Linq;
using ZettaVision.CloudCore.Domain.User.Aggregate;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Infrastructure;

namespace Backend.Tests;

/// <summary>What a new Lucid customer has before the first job: a login (made in the sign-in stand-in), a distributor, an account, clients.</summary>
public static class LucidAccounts
{
    /// <summary>
    /// Goes straight to the repository instead of through a request and returns the new user's id.
    /// </summary>
    public static async Task<string> UserAsync(this HostFixture host, string email) =>
        (await host.App.Services.GetRequiredService<IUserRepository>().InsertAsync(new UserAggregate(new UserCreateRequest { Email = email }), "Secret-123!")).Id;

    /// <summary>
    /// With tag acc1 and no overrides, the customer id is cust-acc1 and the subscription id is
    /// sub-acc1. Passing either id makes a second request collide with an existing account.
    /// </summary>
    public static object AccountRequest(string tag, string userId, string distributorId, string customerId = null, string subscriptionId = null) => new
    {
        Customer = new { Id = customerId ?? "cust-" + tag, UserId = userId, Name = new { FirstName = "Ann", LastName = tag }, Email = $"{tag}@Owner.example.com", Company = tag + " Co" },
        License = new { ExpirationDate = "2030-01-01T00:00:00Z", SubscriptionId = subscriptionId ?? "sub-" + tag, DistributorId = distributorId, Type = "Business" },
    };

    public static async Task<(string AccountId, string DistributorId, string UserId)> AccountAsync(this HostFixture host, string tag)
    {
        var userId = await host.UserAsync($"{tag}@owner.example.com");
        var distributorId = (string)(await host.CommandAsync("Distributor/DistributorCreateRequest", new { }, new { Name = "Dist " + tag, Abbreviation = tag, DescriptionSectionOptionIds = new[] { "1" } }))["Id"];
        var account = await host.CommandAsync("Account/AccountCreateRequest", new { }, AccountRequest(tag, userId, distributorId));
        return ((string)account["Id"], distributorId, userId);
    }

    /// <summary>
    /// Fills a client with fixed person and contact data; status lets a caller expect a refusal
    /// instead of 200.
    /// </summary>
    public static Task<JToken> ClientAsync(this HostFixture host, string accountId, string email, int status = 200) =>
        host.CommandAsync("Client/ClientCreateRequest", new { AccountId = accountId }, new
        {
            PersonInfo = new { Name = new { FirstName = "Bob", LastName = "Ray" }, Gender = "Male", DateOfBirth = new { Year = 1980, Month = 5, Day = 4 } },
            ContactInfo = new { Email = email, Phone = "+14155550123" },
        }, status);
}

[Collection("host")]
public class LucidAccountTests
{
    private readonly HostFixture host;

    public LucidAccountTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task CreatesAnAccountAndReadsItByItsUser()
    {
        var (accountId, distributorId, userId) = await host.AccountAsync("acc1");

        var read = await host.LucidAsync("Account/AccountGetByUserIdQuery", new { UserId = userId });
        Assert.Equal(accountId, (string)read["Id"]);
        // The request spells the owner domain with capitals, yet the customer email reads back in
        // lower case.
        Assert.Equal("acc1@owner.example.com", (string)read["Customer"]["Email"]);
        // A new license reads as Active, and the settings default to language en.
        Assert.Equal((distributorId, "Active"), ((string)read["License"]["DistributorId"], (string)read["License"]["Status"]));
        Assert.Equal("en", (string)read["Settings"]["LanguageId"]);
        Assert.Equal(accountId, (string)(await host.LucidAsync("Account/AccountGetBySubscriptionIdQuery", new { SubscriptionId = "sub-acc1" }))["Id"]);
    }

    [Theory]
    [InlineData("customer", 409)]
    [InlineData("subscription", 409)]
    [InlineData("user", 409)]
    [InlineData("unknown user", 404)]
    [InlineData("unknown distributor", 404)]
    public async Task RefusesACustomerSubscriptionOrUserInUseAndUnknownReferences(string taken, int status)
    {
        // Spaces become hyphens, so "unknown user" gives the tag acc-unknown-user and each case
        // builds its own first account.
        var tag = "acc-" + taken.Replace(' ', '-');
        var (_, distributorId, userId) = await host.AccountAsync(tag);
        // For "user" the second account reuses the first account's user, and for "unknown user" it
        // names an id with no user. Any other case gets a fresh user, so only the chosen field
        // conflicts.
        var newUserId = taken == "unknown user" ? "nobody" : taken == "user" ? userId : await host.UserAsync($"{tag}@second.example.com");
        // Customer and subscription ids from the first account are reused only in their own cases;
        // null lets AccountRequest derive fresh ones from the -2 tag.
        var request = LucidAccounts.AccountRequest(tag + "-2", newUserId, taken == "unknown distributor" ? "none" : distributorId,
            taken == "customer" ? "cust-" + tag : null, taken == "subscription" ? "sub-" + tag : null);

        // A customer, subscription or user already in use gives 409; an unknown user or
        // distributor gives 404.
        await host.CommandAsync("Account/AccountCreateRequest", new { }, request, status);
    }

    [Fact]
    public async Task CreatesAnAdministratorWithItsLoginAndRefusesTheEmailTwice()
    {
        // The email is sent mixed-case and read back lower-cased, and the roles come back with
        // LucidAdministrator added to the one requested.
        var created = await host.CommandAsync("Administrator/AdministratorCreateRequest", new { }, new { Email = "Ada@Admin.example.com", Name = new { FirstName = "Ada" }, Roles = new[] { "LucidAdministratorAccountManager" } });

        var read = await host.LucidAsync("Administrator/AdministratorGetByIdWithDetailsQuery", new { Id = (string)created["Id"] });
        Assert.Equal("ada@admin.example.com", (string)read["User"]["Email"]);
        Assert.Equal(new[] { "LucidAdministrator", "LucidAdministratorAccountManager" }, read["User"]["Roles"].Select(r => (string)r).OrderBy(r => r));
        // The same email in different case is refused with 409, so the check ignores letter case.
        await host.CommandAsync("Administrator/AdministratorCreateRequest", new { }, new { Email = "ada@admin.example.com", Name = new { FirstName = "Ada" }, Roles = new[] { "LucidSystemAdmin" } }, 409);
    }
}

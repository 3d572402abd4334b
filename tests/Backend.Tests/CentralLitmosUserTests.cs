/*
 * Creates a user and a linked Central customer, with or without a ProClinicId, then adds that user
 * through the ListmosUserAddOrUpdateRequest route. The tests check that a second call keeps the
 * same Litmos user id and that a customer with no ProClinicId is refused.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralLitmosUserTests
{
    private readonly HostFixture host;

    public CentralLitmosUserTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>A new user with a customer; the customer is a Pro clinic's when proClinicId is given.</summary>
    private async Task<string> NewCustomerUserAsync(string email, string proClinicId)
    {
        // The customer's UserId ties it to the new user, and the helper returns the user id, which
        // the Litmos route takes as its identifier.
        var (_, user, _) = await host.PostAsync("/central/User/UserCreateRequest", new { identifier = new { }, request = new { Email = email, Password = "Secret-123x" }, userId = "u1" });
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Lia", LastName = "Tam" }, Email = email, Phone = "+14155552672", UserId = (string)user["Id"] }, userId = "u1" });
        if (proClinicId != null)
            await host.PostAsync("/central/Customer/CustomerChangeProClinicIdRequest", new { identifier = new { Id = (string)customer["Id"] }, request = new { ProClinicId = proClinicId }, userId = "u1" });
        return (string)user["Id"];
    }

    [Fact]
    public async Task AddsAProCustomerToLitmosOnceAndFindsItAgain()
    {
        var userId = await NewCustomerUserAsync("lia.litmos@example.com", "c1");

        // FullName is built from the customer's first and last name, giving "Lia Tam" here.
        var (status, added, _) = await host.PostAsync("/central/LitmosUser/ListmosUserAddOrUpdateRequest", new { identifier = new { Id = userId }, request = new { }, userId = "u1" });
        Assert.Equal(200, status);
        Assert.Equal("Lia Tam", (string)added["FullName"]);
        Assert.Equal("lia.litmos@example.com", (string)added["Email"]);

        var (_, again, _) = await host.PostAsync("/central/LitmosUser/ListmosUserAddOrUpdateRequest", new { identifier = new { Id = userId }, request = new { }, userId = "u1" });
        // A second add-or-update of the same user returns the same Litmos user id.
        Assert.Equal((string)added["LitmosUserId"], (string)again["LitmosUserId"]);
    }

    [Fact]
    public async Task RefusesACustomerWithoutProClinicOrCompassAccount()
    {
        var userId = await NewCustomerUserAsync("lia.plain@example.com", null);

        var (status, error, _) = await host.PostAsync("/central/LitmosUser/ListmosUserAddOrUpdateRequest", new { identifier = new { Id = userId }, request = new { }, userId = "u1" });
        Assert.Equal(422, status);
        // The refusal is 422, with its reason in Data.Error.
        Assert.Equal("LitmosUserNotProOrCompassCustomer", (string)error["Data"]["Error"]);
    }
}

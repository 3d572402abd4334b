/*
 * Creates a customer, stores a card payment profile for it through the central HTTP routes, and
 * reads the profile back. The read must return only a masked card number, the owning customer, and
 * the billing subdivision written out in full.
 */
namespace Backend.Tests;

[Collection("host")]
public class CentralPaymentProfileTests
{
    private readonly HostFixture host;

    public CentralPaymentProfileTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task AddsACardToACustomerAndReadsItBackMasked()
    {
        // Only the customer's Id is kept, since it is what links the profile to its owner.
        var (_, customer, _) = await host.PostAsync("/central/Customer/CustomerCreateRequest", new { identifier = new { }, request = new { Name = new { FirstName = "Pia", LastName = "Card" }, Email = "pia@example.com", Phone = "+14155552676" }, userId = "u1" });
        var (status, profile, _) = await host.PostAsync("/central/PaymentProfile/PaymentProfileCreateRequest", new
        {
            identifier = new { },
            request = new
            {
                CustomerId = (string)customer["Id"], Name = new { FirstName = "Pia", LastName = "Card" }, CardNumber = "4111111111111111", ExpirationYear = 2030, ExpirationMonth = 12,
                CardType = "visa", Cvv = "123", BillingAddress = new { Line1 = "1 Main St", City = "Austin", Subdivision = "TX", PostalCode = "78701", Country = "US" }
            },
            userId = "u1"
        });
        Assert.Equal(200, status);

        var (_, read, _) = await host.PostAsync("/central/PaymentProfile/PaymentProfileGetByIdQuery", new { Id = (string)profile["Id"] });
        // The card number keeps only its last four digits, 1111, and each group before them
        // becomes XXXX.
        Assert.Equal("XXXX-XXXX-XXXX-1111", (string)read["MaskedCardNumber"]);
        Assert.Equal((string)customer["Id"], (string)read["CustomerId"]);
        // The billing address was sent with the code TX, and it reads back as the name Texas.
        Assert.Equal("Texas", (string)read["BillingAddress"]["Subdivision"]);
    }
}

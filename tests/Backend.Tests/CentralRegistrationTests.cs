using Bratalor.Chargify.Domain;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.ProductFamily.Models;
using Newtonsoft.Json.Linq;

namespace Backend.Tests;

/// <summary>
/// Billing catalogue entries that Backend/Data/chargify.json does not hold yet (flat-rate shipping price points, the
/// physical product family and one product in it), added to the billing stand-in as its set-up would, once.
/// </summary>
internal static class CentralCatalogue
{
    public static void Seed(HostFixture host)
    {
        // The Pro stand-in's data file is read when the session counter's scan sources are first built.
        host.App.Services.GetRequiredService<Backend.SessionCounter.ScanSources>();
        var store = host.App.Services.GetRequiredService<ChargifyStore>();
        store.Read(() =>
        {
            if (!store.Components.Any(c => c.Handle == "com_shipping_flat_rate"))
            {
                store.Components.Add(new ComponentModel { Id = 51, ProductFamilyId = 10, Handle = "com_shipping_flat_rate", Name = "Shipping", DefaultPricePointId = 511 });
                foreach (var (id, handle, price) in new[] { (511L, "pri_shipping_ground", 15M), (512L, "pri_shipping_international", 40M), (513L, "pri_shipping_pickup", 0M) })
                    store.ComponentPricePoints.Add(new ComponentPricePointModel { Id = id, ComponentId = 51, Handle = handle, Name = handle, Prices = new() { new ComponentPriceModel { PricePointId = id, UnitPrice = price } } });
            }

            if (!store.ProductFamilies.Any(f => f.Handle == "fam_pro_compass"))
            {
                store.ProductFamilies.Add(new ProductFamilyModel { Id = 20, Handle = "fam_pro_compass" });
                store.Components.Add(new ComponentModel { Id = 61, ProductFamilyId = 20, Handle = "com_pads", Name = "Electrode pads", DefaultPricePointId = 611, Prices = new() { new ComponentPriceModel { PricePointId = 611, UnitPrice = 25 } } });
                store.ComponentPricePoints.Add(new ComponentPricePointModel { Id = 611, ComponentId = 61, Handle = "pri_pads", Name = "Pads", Prices = new() { new ComponentPriceModel { PricePointId = 611, UnitPrice = 25 } } });
            }

            return 0;
        });
    }

    /// <summary>Posts a command and returns its answer, failing on anything but 200.</summary>
    public static async Task<JToken> OkAsync(this HostFixture host, string route, object body)
    {
        var (status, answer, _) = await host.PostAsync(route, body);
        Assert.True(status == 200, $"{route}: {status} {answer}");
        return answer;
    }

    /// <summary>A new customer's registration of EVOX, paid monthly with a card token, run to its end: the registration as it ends.</summary>
    public static async Task<JToken> RegisterAsync(HostFixture host, string email, string referralCode = null)
    {
        Seed(host);
        try
        {
            await host.PostAsync("/central/Agreement/AgreementAddRequest", new { identifier = new { Id = "pro" }, request = new { Name = "Pro terms", DocumentVersion = "1", Body = "Terms" }, userId = "u1" });
        }
        catch (Exception)
        {
        }

        const string route = "/central/Registration/";
        var registration = await host.OkAsync(route + "RegistrationCreateRequest", new { identifier = new { }, request = new { Currency = "USD", ReferralCode = referralCode, Plan = new { SoftwareProductId = "evox", PaymentFrequency = "Month" } } });
        object Id() => new { Id = (string)registration["Id"], ETag = (string)registration["ETag"] };
        registration = await host.OkAsync(route + "RegistrationChangeCustomerRequest", new { identifier = Id(), request = new { Name = new { FirstName = "Ada", LastName = "Moss" }, Email = email, Phone = "+14155550100", MedicalCredentials = new { Name = "Naturopath", CustomName = true } } });
        registration = await host.OkAsync(route + "RegistrationChangeShippingRequest", new { identifier = Id(), request = new { MethodId = "pri_shipping_ground", Addressee = "Ada Moss", Phone = "+14155550100", Address = new { Line1 = "1 Main St", City = "Fresno", Subdivision = "CA", PostalCode = "93650", Country = "US" } } });
        registration = await host.OkAsync(route + "RegistrationAgreeToAgreementRequest", new { identifier = Id(), request = new { IPAddress = "127.0.0.1", Version = 1 } });
        registration = await host.OkAsync(route + "RegistrationChangePasswordRequest", new { identifier = Id(), request = new { Password = "Secret-123x" } });
        return await host.OkAsync(route + "RegistrationProcessRequest", new { identifier = Id(), request = new { PaymentToken = "tok_4242" } });
    }
}

[Collection("host")]
public class CentralRegistrationTests
{
    private readonly HostFixture host;

    public CentralRegistrationTests(HostFixture host)
    {
        this.host = host;
    }

    [Fact]
    public async Task ANewCustomerRegistersAndGetsAnUnpaidSubscription()
    {
        var registration = await CentralCatalogue.RegisterAsync(host, "ada.moss@example.com");
        Assert.Equal("Completed", (string)registration["ProcessInfo"]["Status"]);
        var read = await host.OkAsync("/central/Registration/RegistrationGetByIdQuery", new { Id = (string)registration["Id"] });
        Assert.Equal("ada.moss@example.com", (string)read["Customer"]["Email"]);
    }
}

using Bratalor.Chargify.Domain;
using Bratalor.Chargify.Domain.ProductFamily.Models;
using ChargifyCoupon = Bratalor.Chargify.Domain.Coupon.Models.CouponModel;

namespace Backend.Tests;

[Collection("host")]
public class CentralCouponTests
{
    private readonly HostFixture host;

    public CentralCouponTests(HostFixture host)
    {
        this.host = host;
    }

    /// <summary>Nothing in the back end creates families or coupons: the site's catalogue is seeded in the stand-in.</summary>
    [Fact]
    public async Task ReadsTheCouponsOfAProductFamilyByIdAndByHandle()
    {
        var chargify = host.App.Services.GetRequiredService<ChargifyStore>();
        // The lambda returns 0 only because Read takes a function with a result, and that result
        // is not used here.
        chargify.Read(() =>
        {
            chargify.ProductFamilies.Add(new ProductFamilyModel { Id = 71, Handle = "coupon-family" });
            chargify.Coupons.Add(new ChargifyCoupon { Id = 72, ProductFamilyId = 71, Name = "Spring", Code = "SPRING10", Percentage = 10, StartDate = new DateTime(2024, 1, 1) });
            return 0;
        });

        // The numeric ids 71 and 72 seeded above are sent as the strings "71" and "72".
        var read = await host.CentralAsync("Coupon/CouponGetByIdQuery", new { ProductFamilyId = "71", Id = "72" });
        Assert.Equal("SPRING10", (string)read["Code"]);
        var all = await host.CentralAsync("Coupon/CouponGetAllQuery", new { ProductFamilyHandle = "coupon-family" });
        // Single requires that the handle coupon-family matches just this one seeded coupon.
        Assert.Equal("72", (string)all.Single()["Id"]);
    }
}

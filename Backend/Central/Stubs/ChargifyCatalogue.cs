using Bratalor.Chargify.Domain;
using Bratalor.Chargify.Domain.Component.Models;
using Bratalor.Chargify.Domain.Coupon.Models;
using Bratalor.Chargify.Domain.Product.Models;
using Bratalor.Chargify.Domain.ProductFamily.Models;
using Bratalor.Chargify.Domain.ReasonCode;
using Newtonsoft.Json;

namespace Backend.Central.Stubs;

/// <summary>
/// The billing catalogue that nothing in the back end creates (product families, products, components and their
/// price points, coupons, churn reason codes), read into the Chargify stand-in when it is made, from the data file that the setting
/// Central:ChargifyDataFile names (a path relative to the app base directory; nothing is loaded when it is unset).
/// </summary>
public class ChargifyCatalogue : IChargifyCatalogue
{
    private readonly IConfiguration configuration;

    public ChargifyCatalogue(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    public void LoadInto(ChargifyStore store)
    {
        if (configuration["Central:ChargifyDataFile"] is not { Length: > 0 } file)
            return;
        var data = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
        store.ProductFamilies.AddRange(data.ProductFamilies);
        store.Products.AddRange(data.Products);
        store.ProductPricePoints.AddRange(data.ProductPricePoints);
        store.Components.AddRange(data.Components);
        store.ComponentPricePoints.AddRange(data.ComponentPricePoints);
        store.Coupons.AddRange(data.Coupons);
        store.ReasonCodes.AddRange(data.ReasonCodes);
    }

    private class Catalogue
    {
        public List<ProductFamilyModel> ProductFamilies { get; set; } = new();
        public List<ProductModel> Products { get; set; } = new();
        public List<ProductPricePointModel> ProductPricePoints { get; set; } = new();
        public List<ComponentModel> Components { get; set; } = new();
        public List<ComponentPricePointModel> ComponentPricePoints { get; set; } = new();
        public List<CouponModel> Coupons { get; set; } = new();
        public List<ReasonCodeModel> ReasonCodes { get; set; } = new();
    }
}

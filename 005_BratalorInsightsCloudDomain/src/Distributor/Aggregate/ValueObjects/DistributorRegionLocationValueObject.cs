/*
 * A country/province pair taken from a location model. Country must pass RequiredStringValidator,
 * while Province is copied unchecked and may be null or empty. DistributorRegionEntity joins the
 * two fields to spot duplicate locations.
 */
namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.ValueObjects
{
    using ZettaVision.CloudCore.Domain;
    using Bratalor.Insights.Cloud.Domain.Distributor.Models;

    public class DistributorRegionLocationValueObject
    {
        private string country;

        private DistributorRegionLocationValueObject()
        {
        }

        public DistributorRegionLocationValueObject(DistributorRegionLocationModel model)
        {
            this.Province = model.Province;
            this.Country = model.Country;
        }

        public string Province { get; private set; }

        public string Country
        {
            get => this.country;
            set
            {
                RequiredStringValidator.Validate(value, nameof(this.Country));
                this.country = value;
            }
        }
    }
}

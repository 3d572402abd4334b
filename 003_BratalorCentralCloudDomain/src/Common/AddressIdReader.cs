/*
 * Resolves a country name and a subdivision name into their stored ids and returns them together
 * in an AddressIdsModel. The country handler is asked first. The subdivision handler is asked only
 * when a country id was found, and the search is scoped to that country. Any id whose name was
 * empty, or whose subdivision was not found, stays null.
 */
using System.Threading.Tasks;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Central.Cloud.Domain.Common
{
    public class AddressIdReader
    {
        private readonly Address.Domain.Country.Queries.ICountryQueryHandler countryQueryHandler;
        private readonly Address.Domain.Subdivision.Queries.ISubdivisionQueryHandler subdivisionQueryHandler;

        public AddressIdReader(
            Address.Domain.Country.Queries.ICountryQueryHandler countryQueryHandler,
            Address.Domain.Subdivision.Queries.ISubdivisionQueryHandler subdivisionQueryHandler
            )
        {
            this.countryQueryHandler = countryQueryHandler;
            this.subdivisionQueryHandler = subdivisionQueryHandler;
        }

        public async Task<AddressIdsModel> GetAddressIdsAsync(string country, string subdivision)
        {
            var model = new AddressIdsModel();

            // No exception is caught around the country lookup, so any failure from the country
            // handler reaches the caller.
            if (!string.IsNullOrEmpty(country))
            {
                var countryModel = await countryQueryHandler.HandleAsync(new CountryGetByNameQuery
                {
                    Name = country,
                }).ConfigureAwait(false);

                model.CountryId = countryModel.Id;
            }

            // A subdivision is looked up only within a known country, so a subdivision name given
            // with an empty country leaves SubdivisionId null.
            if (!string.IsNullOrEmpty(subdivision) && model.CountryId != null)
            {
                try
                {
                    var sd = await subdivisionQueryHandler.HandleAsync(new SubdivisionGetByNameQuery
                    {
                        CountryId = model.CountryId,
                        Name = subdivision,
                    }).ConfigureAwait(false);

                    model.SubdivisionId = sd.Id;
                }
                catch (ObjectNotFoundException)
                {
                    model.SubdivisionId = null;
                }
            }

            return model;
        }
    }
}

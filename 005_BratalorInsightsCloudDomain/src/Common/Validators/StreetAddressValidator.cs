/*
 * Cleans and checks postal addresses against country and subdivision lookups. Each method first
 * turns whitespace-only fields into null. It then resolves the country and, when a province is
 * given, searches that country's subdivisions by name, rewriting both fields to the names the
 * lookups return. NormalizeAsync clears what it cannot resolve, while both
 * NormalizeAndValidateAsync overloads throw instead. The model is changed in place and nothing is
 * returned.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Address.Domain.Country.Models;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.Address.Domain.Subdivision.Models;
using Bratalor.Address.Domain.Subdivision.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Validators
{
    public class StreetAddressValidator
    {
        /// <summary>
        /// Lookup handlers supplied through the constructor and used on every call. The constructor
        /// stores them without checking for null.
        /// </summary>
        private readonly ICountryQueryHandler countryQueryHandler;
        private readonly ISubdivisionQueryHandler subdivisionQueryHandler;

        public StreetAddressValidator(ICountryQueryHandler countryQueryHandler, ISubdivisionQueryHandler subdivisionQueryHandler)
        {
            this.countryQueryHandler = countryQueryHandler;
            this.subdivisionQueryHandler = subdivisionQueryHandler;
        }

        /// <summary>
        /// Unresolved data does not cause an exception here. An unknown country clears Country, and
        /// a province that does not match exactly one subdivision is cleared. Other exceptions from
        /// the handlers still propagate. A null address returns at once.
        /// </summary>
        public async Task NormalizeAsync(StreetAddressModel address, CancellationToken cancellationToken = default)
        {
            if (address == null)
            {
                return;
            }
            
            // Blank and whitespace-only values become null so later steps only test for null.
            // Non-blank values are kept exactly as given, without trimming.
            if (string.IsNullOrWhiteSpace(address.Country))
            {
                address.Country = null;
            }

            if (string.IsNullOrWhiteSpace(address.Province))
            {
                address.Province = null;
            }

            if (string.IsNullOrWhiteSpace(address.City))
            {
                address.City = null;
            }

            if (string.IsNullOrWhiteSpace(address.Line1))
            {
                address.Line1 = null;
            }

            if (string.IsNullOrWhiteSpace(address.Line2))
            {
                address.Line2 = null;
            }

            if (string.IsNullOrWhiteSpace(address.PostalCode))
            {
                address.PostalCode = null;
            }

            CountryModel country = null;
            if (address.Country != null)
            {
                try
                {
                    // Country is overwritten with the Name from the lookup, so the stored value is
                    // the lookup's spelling rather than the caller's.
                    country = await this.countryQueryHandler.GetByNameAsync(address.Country, cancellationToken).ConfigureAwait(false);
                    address.Country = country.Name;
                }
                catch (ObjectNotFoundException)
                {
                    // Only the not-found case is absorbed. The local country stays null, which
                    // clears the province just below.
                    address.Country = null;
                }
            }

            // The subdivision search needs the resolved country's Id, so a province without a
            // country is dropped. This also guarantees country is non-null inside the next block.
            if (country == null)
            {
                address.Province = null;
            }
            if (address.Province != null) // only validate the province if the country id is not null
            {
                var subdivisionSearch = new SubdivisionGetAllQuery
                {
                    CountryId = country.Id,
                    Name = address.Province,
                };
                var subdivisionResult = await this.subdivisionQueryHandler.HandleAsync(subdivisionSearch, cancellationToken).ConfigureAwait(false);

                // A null result, null Items, no match and several matches all clear the province.
                // For example, a name shared by two subdivisions is treated like an unknown one.
                if (subdivisionResult?.Items == null || subdivisionResult.Items.Count() != 1)
                {
                    address.Province = null;
                }
                else
                {
                    var subdivision = subdivisionResult.Items.Single();
                    // With exactly one match, its Name replaces the caller's text.
                    address.Province = subdivision.Name;
                }
            }
        }

        /// <summary>
        /// Strict counterpart of NormalizeAsync for full addresses. After the same blanking, Line1,
        /// City and Country must be present. The country lookup's exceptions reach the caller, and
        /// a given province must match exactly one subdivision. A null address is accepted and left
        /// alone.
        /// </summary>
        public async Task NormalizeAndValidateAsync(StreetAddressModel address, CancellationToken cancellationToken = default)
        {
            if (address == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(address.Country))
            {
                address.Country = null;
            }

            if (string.IsNullOrWhiteSpace(address.Province))
            {
                address.Province = null;
            }

            if (string.IsNullOrWhiteSpace(address.City))
            {
                address.City = null;
            }

            if (string.IsNullOrWhiteSpace(address.Line1))
            {
                address.Line1 = null;
            }

            if (string.IsNullOrWhiteSpace(address.Line2))
            {
                address.Line2 = null;
            }

            if (string.IsNullOrWhiteSpace(address.PostalCode))
            {
                address.PostalCode = null;
            }

            // These checks run after blanking, so whitespace-only values fail the same way as
            // missing ones.
            RequiredStringValidator.Validate(address.Line1, nameof(address.Line1));
            RequiredStringValidator.Validate(address.City, nameof(address.City));
            RequiredStringValidator.Validate(address.Country, nameof(address.Country));

            // Unlike NormalizeAsync, nothing is caught here, so a country that cannot be found
            // stops validation with the handler's exception.
            var country = await this.countryQueryHandler.GetByNameAsync(address.Country, cancellationToken).ConfigureAwait(false);
            address.Country = country.Name;

            if (address.Province != null) // only validate the province if the country id is not null
            {
                var subdivisionSearch = new SubdivisionGetAllQuery
                {
                    CountryId = country.Id,
                    Name = address.Province,
                };
                var subdivisionResult = await this.subdivisionQueryHandler.HandleAsync(subdivisionSearch, cancellationToken).ConfigureAwait(false);

                // Zero or several matches raise ObjectNotFoundException, with the province and the
                // already rewritten country name in the message.
                if (subdivisionResult.Items == null || subdivisionResult.Items.Count() != 1)
                {
                    throw new ObjectNotFoundException("Province " + address.Province + " not found in Country " + address.Country);
                }
                var subdivision = subdivisionResult.Items.Single();
                address.Province = subdivision.Name;
            }
        }

        /// <summary>
        /// Variant for region locations, which only have Country and Province. Country is required
        /// and is resolved with a CountryGetAllQuery name search that must return exactly one item.
        /// A given province must likewise match exactly one subdivision, and either failure throws
        /// ObjectNotFoundException.
        /// </summary>
        public async Task NormalizeAndValidateAsync(DistributorRegionLocationModel location, CancellationToken cancellationToken = default)
        {
            if (location == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(location.Country))
            {
                location.Country = null;
            }

            if (string.IsNullOrWhiteSpace(location.Province))
            {
                location.Province = null;
            }

            RequiredStringValidator.Validate(location.Country, nameof(location.Country));

            var countrySearch = new CountryGetAllQuery
            {
                Name = location.Country,
            };
            var countryResult = await this.countryQueryHandler.HandleAsync(countrySearch, cancellationToken).ConfigureAwait(false);

            // Several countries matching the name count as not found, just like no match.
            if (countryResult.Items == null || countryResult.Items.Count() != 1)
            {
                throw new ObjectNotFoundException("Country " + location.Country + " not found");
            }
            else
            {
                var country = countryResult.Items.Single();
                // The matched country's Name and Id are used from here on. The Name replaces the
                // caller's text, and the Id scopes the province search.
                location.Country = country.Name;

                if (location.Province != null) // only validate the province if the country is known
                {
                    var subdivisionSearch = new SubdivisionGetAllQuery
                    {
                        CountryId = country.Id,
                        Name = location.Province,
                    };
                    var subdivisionResult = await this.subdivisionQueryHandler.HandleAsync(subdivisionSearch, cancellationToken).ConfigureAwait(false);

                    if (subdivisionResult.Items == null || subdivisionResult.Items.Count() != 1)
                    {
                        throw new ObjectNotFoundException("Province " + location.Province + " not found in Country " + location.Country);
                    }
                    else
                    {
                        var subdivision = subdivisionResult.Items.Single();
                        location.Province = subdivision.Name;
                    }
                }
            }
        }
    }
}

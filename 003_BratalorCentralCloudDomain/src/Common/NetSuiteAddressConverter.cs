using System.Threading.Tasks;
using Bratalor.Address.Domain.Common.Models;
using Bratalor.Address.Domain.Country.Queries;
using Bratalor.NetSuite2.Domain.Customer.Models;

namespace Bratalor.Central.Cloud.Domain.Common
{
    /// <summary>
    /// Turns a street address into a NetSuite address book address, with the country as its id.
    /// </summary>
    public class NetSuiteAddressConverter
    {
        private readonly ICountryQueryHandler countryQueryHandler;

        public NetSuiteAddressConverter(ICountryQueryHandler countryQueryHandler)
        {
            this.countryQueryHandler = countryQueryHandler;
        }

        /// <summary>
        /// A null address gives null; an unknown country fails with ObjectNotFoundException.
        /// </summary>
        public async Task<CustomerAddressBookAddressBookAddressModel> GetCustomerAddressBookAddressAsync(StreetAddressModel address)
        {
            if (address == null)
            {
                return null;
            }

            var country = string.IsNullOrEmpty(address.Country)
                ? null
                : await countryQueryHandler.HandleAsync(new CountryGetByNameQuery { Name = address.Country }).ConfigureAwait(false);

            return new CustomerAddressBookAddressBookAddressModel
            {
                Addr1 = address.Line1,
                Addr2 = address.Line2,
                City = address.City,
                State = address.Subdivision,
                Zip = address.PostalCode,
                Country = country?.Id
            };
        }
    }
}

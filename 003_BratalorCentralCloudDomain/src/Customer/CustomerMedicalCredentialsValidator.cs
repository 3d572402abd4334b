/*
 * Checks a customer's medical credentials. A null model passes, a name is required, and custom
 * names are accepted as given. Any other name must appear among the medical credential names
 * returned by the cached query through ICustomerQueryHandler, or ObjectNotFoundException is
 * thrown.
 */
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bratalor.Central.Cloud.Domain.Customer
{
    public class CustomerMedicalCredentialsValidator
    {
        private readonly ICustomerQueryHandler customerQueryHandler;

        public CustomerMedicalCredentialsValidator(ICustomerQueryHandler customerQueryHandler)
        {
            this.customerQueryHandler = customerQueryHandler;
        }

        public async Task ValidateAsync(CustomerMetadataMedicalCredentialsModel medicalCredentials)
        {
            if (medicalCredentials is null)
            {
                return;
            }

            ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(medicalCredentials.Name, nameof(medicalCredentials));
            if (medicalCredentials.CustomName)
            {
                return;
            }

            // A null query result becomes an empty list, so every non-custom name then fails. The
            // match uses List.Contains, which is case-sensitive.
            var validOptions = (await customerQueryHandler.HandleAsync(new CustomerGetAllMedicalCredentialsFromCacheQuery()).ConfigureAwait(false))?.Select(m => m.Name).ToList() ?? new List<string>();

            if(!validOptions.Contains(medicalCredentials.Name))
            {
                throw new ZettaVision.CloudCore.Domain.Exceptions.ObjectNotFoundException($"MedicalCredential {medicalCredentials.Name} not found");
            }
        }
    }
}

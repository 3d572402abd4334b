/*
 * Answers customer pro import queries by reading models through the injected reader, then passing
 * each model to the property calculator before returning it. This happens for the single-item
 * lookup and for every item of a paged result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;

using Bratalor.Central.Cloud.Domain.CustomerProImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.CalculatedProperties;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Queries
{
    public class CustomerProImportQueryHandler : ICustomerProImportQueryHandler
    {
        private readonly ICustomerProImportReader reader;
            
        public CustomerProImportQueryHandler(ICustomerProImportReader reader)
        {
            this.reader = reader;
        }
        
        public async Task<CustomerProImportModel> HandleAsync(CustomerProImportGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var item = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // The reader's model goes to the calculator as-is, and that same instance is returned.
            CustomerProImportPropertyCalculator.AddProperties(item);
            return item;
        }

        public async Task<PagedResult<CustomerProImportModel>> HandleAsync(CustomerProImportGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await this.reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            // A null or empty Items collection skips the loop, and the paged result is returned
            // exactly as the reader produced it.
            if (result.Items?.Any() ?? false)
            {
                foreach(var item in result.Items)
                {
                    // Items are handled one by one on the existing collection, with no new list
                    // built.
                    CustomerProImportPropertyCalculator.AddProperties(item);
                }
            }

            return result;
        }
    }
}

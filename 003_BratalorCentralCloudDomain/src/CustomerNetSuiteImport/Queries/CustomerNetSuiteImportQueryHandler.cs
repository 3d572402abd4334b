/*
 * Answers get-by-id and get-all queries for imported customer records by passing each query to the
 * injected reader and then running the property calculator over every model the reader returns, so
 * callers receive models with their calculated properties filled in.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Queries
{
    public class CustomerNetSuiteImportQueryHandler : ICustomerNetSuiteImportQueryHandler
    {
        private readonly ICustomerNetSuiteImportReader reader;

        public CustomerNetSuiteImportQueryHandler(ICustomerNetSuiteImportReader reader)
        {
            this.reader = reader;
        }

        public async Task<CustomerNetSuiteImportModel> HandleAsync(CustomerNetSuiteImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            var entity = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // The calculator's return value is not used, so whatever it computes has to be set on
            // this same entity object.
            CustomerNetSuiteImportPropertyCalculator.AddProperties(entity);
            return entity;
        }
        public async Task<PagedResult<CustomerNetSuiteImportModel>> HandleAsync(CustomerNetSuiteImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            var result = await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            // When the page has null or no items, the calculator is skipped and the reader's
            // result is returned as it came.
            if (result.Items != null && result.Items.Any())
            {
                foreach (var item in result.Items)
                {
                    CustomerNetSuiteImportPropertyCalculator.AddProperties(item);
                }
            }
            return result;
        }
    }
}

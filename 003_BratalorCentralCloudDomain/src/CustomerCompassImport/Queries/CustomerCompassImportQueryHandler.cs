/*
 * Answers get-by-id and paged get-all queries for customer compass imports by passing each query
 * and its cancellation token straight to an injected reader and returning the reader's result
 * unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Queries
{
    public class CustomerCompassImportQueryHandler : ICustomerCompassImportQueryHandler
    {
        private readonly ICustomerCompassImportReader reader;

        public CustomerCompassImportQueryHandler(ICustomerCompassImportReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// The result can be null, as the reader's return type allows; ConfigureAwait(false) keeps
        /// the continuation off the caller's synchronization context.
        /// </summary>
        public async Task<CustomerCompassImportModel?> HandleAsync(CustomerCompassImportGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Any paging comes from the reader.
        /// </summary>
        public async Task<PagedResult<CustomerCompassImportModel>> HandleAsync(CustomerCompassImportGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await reader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}

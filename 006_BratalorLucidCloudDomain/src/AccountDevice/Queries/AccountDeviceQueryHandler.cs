/*
 * Answers device read queries through the device reader. A by-id query is read once its id has
 * been checked. A list query is passed straight through one page at a time, or, when Paged is
 * false, every page is gathered into one result with no continuation token.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.AccountDevice.Models;
using Bratalor.Lucid.Cloud.Domain.Common;

namespace Bratalor.Lucid.Cloud.Domain.AccountDevice.Queries
{
    /// <summary>
    /// Reads an account's devices; unpaged listing is built here by walking every page.
    /// </summary>
    public class AccountDeviceQueryHandler : IAccountDeviceQueryHandler
    {
        private readonly IAccountDeviceReader accountDeviceReader;

        public AccountDeviceQueryHandler(IAccountDeviceReader accountDeviceReader)
        {
            this.accountDeviceReader = accountDeviceReader;
        }

        public async Task<AccountDeviceModel> HandleAsync(AccountDeviceGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The id goes through RequiredStringValidator before the reader is called.
            RequiredStringValidator.Validate(query.Id, nameof(query.Id));
            return await accountDeviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<AccountDeviceModel>> HandleAsync(AccountDeviceGetAllQuery query, CancellationToken cancellationToken = default)
        {
            if (query.Paged)
            {
                return await accountDeviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }

            var all = await AggregateReaderIterator.GetAllAsync(async p =>
            {
                // The caller's query is reused, and its PageParameters are overwritten for each
                // page read.
                query.PageParameters = p;
                return await accountDeviceReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }).ConfigureAwait(false);
            // A null continuation token tells callers that nothing more is left.
            return new PagedResult<AccountDeviceModel> { ContinuationToken = null, Items = all };
        }
    }
}

/*
 * Turns customer metric commands into repository writes. The add overload builds a new aggregate
 * from the request and inserts it. Each change overload clears the identifier's ETag, loads the
 * stored aggregate, applies the request to it in memory and then updates it, so a change reaches
 * storage only when Apply succeeds. Every overload rejects a null request up front with an
 * ArgumentNullException named Request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Commands
{
    public class CustomerMetricCommandHandler : ICustomerMetricCommandHandler
    {
        private readonly ICustomerMetricRepository customerMetricRepository;
        private readonly ICustomerMetricQueryHandler customerMetricQueryHandler;

        public CustomerMetricCommandHandler(ICustomerMetricRepository customerMetricRepository, ICustomerMetricQueryHandler customerMetricQueryHandler)
        {
            this.customerMetricRepository = customerMetricRepository;
            this.customerMetricQueryHandler = customerMetricQueryHandler;
        }

        /// <summary>
        /// Value object validation runs inside the aggregate constructor, so a bad model throws
        /// here and InsertAsync is never called.
        /// </summary>
        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricAddRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            var customerMetric = new CustomerMetricAggregate(command.Identifier, command.Request);
            // The acting user comes from the command's CreatedByUserId; the result is whatever
            // model the repository returns after inserting.
            return await customerMetricRepository.InsertAsync(customerMetric, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
        }

        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeCompass2MetricsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Setting it on command.Identifier also changes the caller's identifier object, so any
            // ETag the caller supplied is dropped for this load.
            command.Identifier.ETag = null; // to make sure the aggregate is loaded at the latest version.
            var customerMetric = await customerMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Mutates only the loaded aggregate; if Apply throws, for example on a rejected
            // metrics model, UpdateAsync is skipped and nothing is written.
            customerMetric.Aggregate.Apply(command.Request);
            return await customerMetricRepository.UpdateAsync(customerMetric, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same load, apply and update sequence as the Compass2 overload, with the pro metrics slot
        /// replaced as a whole.
        /// </summary>
        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeProMetricsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.ETag = null; // to make sure the aggregate is loaded at the latest version.
            var customerMetric = await customerMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            customerMetric.Aggregate.Apply(command.Request);
            return await customerMetricRepository.UpdateAsync(customerMetric, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same sequence again for the Lucid slot; a null LucidMetrics in the request clears the
        /// stored slot.
        /// </summary>
        public async Task<CustomerMetricModel> HandleAsync(CustomerMetricCommand<CustomerMetricChangeLucidMetricsRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.ETag = null; // to make sure the aggregate is loaded at the latest version.
            var customerMetric = await customerMetricRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            customerMetric.Aggregate.Apply(command.Request);
            return await customerMetricRepository.UpdateAsync(customerMetric, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
        }
    }
}

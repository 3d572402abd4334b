/*
 * Executes add, change and add-or-change commands against the extended aggregate. Each handler
 * first rejects a null request. It then builds or loads the aggregate, whose setters validate and
 * sort the customer ids. Finally it inserts or updates through the repository, passing
 * CreatedByUserId, and returns the model the repository produces. Change and add-or-change set the
 * identifier's ETag to null before loading, which mutates the command's own identifier object.
 * Add-or-change reads ObjectNotFoundException from the load as the cue to insert instead of
 * update.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Aggregate;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Infrastructure;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Models;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Queries;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands
{
    public class CustomerMetricSyncOrchestrationExtendedCommandHandler : ICustomerMetricSyncOrchestrationExtendedCommandHandler
    {
        private readonly ICustomerMetricSyncOrchestrationExtendedRepository customerMetricSyncOrchestrationExtendedRepository;
        private readonly ICustomerMetricSyncOrchestrationExtendedQueryHandler customerMetricSyncOrchestrationExtendedQueryHandler;

        public CustomerMetricSyncOrchestrationExtendedCommandHandler(ICustomerMetricSyncOrchestrationExtendedRepository customerMetricSyncOrchestrationExtendedRepository, ICustomerMetricSyncOrchestrationExtendedQueryHandler customerMetricSyncOrchestrationExtendedQueryHandler)
        {
            this.customerMetricSyncOrchestrationExtendedRepository = customerMetricSyncOrchestrationExtendedRepository;
            this.customerMetricSyncOrchestrationExtendedQueryHandler = customerMetricSyncOrchestrationExtendedQueryHandler;
        }

        /// <summary>
        /// The add path never loads first; it goes straight to InsertAsync.
        /// </summary>
        public async Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedAddRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The constructor assigns through the validating setters, so a bad id or bad customer
            // ids throw here, before any insert.
            var toAdd = new CustomerMetricSyncOrchestrationExtendedAggregate(command.Identifier, command.Request);


            return await customerMetricSyncOrchestrationExtendedRepository.InsertAsync(toAdd, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedChangeRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The identifier reaches LoadAsync and UpdateAsync without the ETag the caller
            // supplied.
            command.Identifier.ETag = null;

            // Returns the aggregate wrapped with its metadata; the same wrapper is handed to
            // UpdateAsync after Apply changes it.
            var loadedCustomerMetricSyncOrchestrationExtended = await customerMetricSyncOrchestrationExtendedRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // Replaces the whole id list rather than merging it; a null or empty list from the
            // request clears it to null.
            loadedCustomerMetricSyncOrchestrationExtended.Aggregate.Apply(command.Request);

            return await customerMetricSyncOrchestrationExtendedRepository.UpdateAsync(loadedCustomerMetricSyncOrchestrationExtended, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<CustomerMetricSyncOrchestrationExtendedModel> HandleAsync(CustomerMetricSyncOrchestrationExtendedCommand<CustomerMetricSyncOrchestrationExtendedAddOrChangeRequest> command, CancellationToken cancellationToken = new CancellationToken())
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            command.Identifier.ETag = null;

            AggregateWithMetadata<CustomerMetricSyncOrchestrationExtendedAggregate> current;

            // Only ObjectNotFoundException is caught; any other failure from LoadAsync propagates
            // to the caller.
            try
            {
                current = await customerMetricSyncOrchestrationExtendedRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                current = null;
            }

            // True after not-found, and also if LoadAsync itself returned null.
            if (current == null)
            {
                // Copies the ids into an add request, so creation follows the same constructor and
                // validation as a plain add.
                var toAdd = new CustomerMetricSyncOrchestrationExtendedAggregate(command.Identifier, new CustomerMetricSyncOrchestrationExtendedAddRequest
                {
                    CustomerIdsNotFoundInSalesforce = command.Request.CustomerIdsNotFoundInSalesforce
                });

                return await customerMetricSyncOrchestrationExtendedRepository.InsertAsync(toAdd, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
            }

            // Copies the ids into a change request, so an existing aggregate goes through the same
            // Apply rules as a plain change.
            current.Aggregate.Apply(new CustomerMetricSyncOrchestrationExtendedChangeRequest
            {
                CustomerIdsNotFoundInSalesforce = command.Request.CustomerIdsNotFoundInSalesforce
            });

            return await customerMetricSyncOrchestrationExtendedRepository.UpdateAsync(current, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }
}

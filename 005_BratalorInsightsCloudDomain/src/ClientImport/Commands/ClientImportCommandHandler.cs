/*
 * Runs client-import commands against the repository. Add builds a new aggregate and inserts it,
 * and remove deletes by identifier without loading anything. Each other command loads the
 * aggregate with its metadata, applies the request, then saves it under the command's user id, and
 * returns the model the repository gives back. Validation and state rules live in the aggregate's
 * Apply methods, so an exception there stops the handler before UpdateAsync is called.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.ClientImport.Aggregate;
using Bratalor.Insights.Cloud.Domain.ClientImport.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ClientImport.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ClientImport.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientImport.Commands
{
    public class ClientImportCommandHandler : IClientImportCommandHandler
    {
        private readonly IClientImportRepository clientImportRepository;

        public ClientImportCommandHandler(IClientImportRepository clientImportRepository)
        {
            this.clientImportRepository = clientImportRepository;
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportAddRequest> command, CancellationToken cancellationToken = default)
        {
            // The constructor validates the id, sets the Running state and copies SourceETag from
            // the request.
            ClientImportAggregate aggregate = new ClientImportAggregate(command.Identifier, command.Request);
            // The insert records the command's user as the creator.
            return await this.clientImportRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ZettaVision.CloudCore.Domain.Run.Commands.Requests.RunCompletedRequest> command, CancellationToken cancellationToken = default)
        {
            // Loading returns the aggregate wrapped with its stored metadata, and that same
            // wrapper is passed to UpdateAsync after the change.
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Apply changes the loaded aggregate in place before the save.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ZettaVision.CloudCore.Domain.Run.Commands.Requests.RunErrorRequest> command, CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // This stores the error text and moves the state to Error, and that state is what
            // later allows a retry change.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangeRetryRequest> command, CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // If the run is not in Error, Apply throws and the update is never reached.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangeNetSuiteCustomerIdRequest> command, CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // An empty customer id throws inside Apply, so nothing is saved.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportChangePrimaryContactIdRequest> command, CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // The primary contact id is stored without validation, so null and empty values are
            // accepted.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task<ClientImportModel> HandleAsync(ClientImportCommand<ClientImportStartUpdateRequest> command, CancellationToken cancellationToken = default)
        {
            AggregateWithMetadata<ClientImportAggregate> result = await this.clientImportRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            // Restarting reuses the existing record: state, timing and retry are reset and the
            // error is cleared before the save.
            result.Aggregate.Apply(command.Request);
            return await this.clientImportRepository.UpdateAsync(result, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public async Task HandleAsync(ClientImportCommand<ClientImportRemoveRequest> command, CancellationToken cancellationToken = default)
        {
            // Deletes directly by identifier; no aggregate is loaded, so no state rule applies.
            await this.clientImportRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
        }
    }
}

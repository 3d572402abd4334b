/*
 * Executes agreement commands against the agreement repository. An add request builds a new
 * aggregate and inserts it. A change request loads the existing aggregate, applies the request and
 * writes it back. Both return the repository's model of the stored agreement.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Agreement.Aggregate;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Agreement.Infrastructure;
using Bratalor.Central.Cloud.Domain.Agreement.Models;

namespace Bratalor.Central.Cloud.Domain.Agreement.Commands
{
    public class AgreementCommandHandler : IAgreementCommandHandler
    {
        private readonly IAgreementRepository agreementRepository;

        public AgreementCommandHandler(IAgreementRepository agreementRepository)
        {
            this.agreementRepository = agreementRepository;
        }

        public async Task<AgreementModel> HandleAsync(
            AgreementCommand<AgreementAddRequest> command,
            CancellationToken cancellationToken = default
        )
        {
            // Constructing the aggregate runs its id format check and field validation, so invalid
            // input throws before anything is inserted.
            var role = new AgreementAggregate(command.Identifier, command.Request);
            return await agreementRepository
                .InsertAsync(role, command.CreatedByUserId, null, null, null, cancellationToken)
                .ConfigureAwait(false);
        }

        public async Task<AgreementModel> HandleAsync(
            AgreementCommand<AgreementChangeRequest> command,
            CancellationToken cancellationToken = default
        )
        {
            // The loaded wrapper carries the aggregate with its metadata. It is passed back to
            // UpdateAsync after Apply has changed the aggregate inside it.
            var aggWithMeta = await agreementRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);
            aggWithMeta.Aggregate.Apply(command.Request);
            return await agreementRepository
                .UpdateAsync(aggWithMeta, command.CreatedByUserId, null, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}

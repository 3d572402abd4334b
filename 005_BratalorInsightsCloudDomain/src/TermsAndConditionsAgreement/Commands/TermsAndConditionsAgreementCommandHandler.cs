/*
 * Executes agreement commands against the repository. An add command builds a new aggregate, whose
 * constructor validates the key and the strings, and inserts it. A change command loads the stored
 * aggregate with its metadata, applies the request, and writes it back through UpdateAsync. The
 * acting user id from the command is passed to each write.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Aggregate;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Infrastructure;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands
{
    public class TermsAndConditionsAgreementCommandHandler : ITermsAndConditionsAgreementCommandHandler
	{
		private readonly ITermsAndConditionsAgreementRepository termsAndConditionsAgreementRepository;

		public TermsAndConditionsAgreementCommandHandler(ITermsAndConditionsAgreementRepository termsAndConditionsAgreementRepository)
		{
			this.termsAndConditionsAgreementRepository = termsAndConditionsAgreementRepository;
		}

        public async Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementCommand<TermsAndConditionsAgreementAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
			// Validation errors thrown by the constructor surface here, before anything is
			// written.
			var aggregate = new TermsAndConditionsAgreementAggregate(command.Identifier, command.Request);

			return await termsAndConditionsAgreementRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
		}

        public async Task<TermsAndConditionsAgreementModel> HandleAsync(TermsAndConditionsAgreementCommand<TermsAndConditionsAgreementChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The load must come first so that Apply works on the stored state, and UpdateAsync
            // receives the metadata that came with it.
            var aggregateWithMetadata = await termsAndConditionsAgreementRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // If Apply throws, UpdateAsync is never reached and nothing is saved.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

			return await termsAndConditionsAgreementRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
		}
	}
}

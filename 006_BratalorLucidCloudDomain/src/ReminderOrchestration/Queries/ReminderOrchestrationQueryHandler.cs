/*
 * Answers the sequential orchestration queries for reminder orchestrations: get by id, get all as
 * a paged result, and get the last one. Each query is passed unchanged to the injected reader,
 * viewed as a sequential reader of reminder orchestration models, and its result is returned as
 * is.
 */
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Queries
{
    public class ReminderOrchestrationQueryHandler : IReminderOrchestrationQueryHandler
    {
        private readonly IReminderOrchestrationReader reminderOrchestrationReader;

        public ReminderOrchestrationQueryHandler(IReminderOrchestrationReader reminderOrchestrationReader)
        {
            this.reminderOrchestrationReader = reminderOrchestrationReader;
        }

        public async Task<ReminderOrchestrationModel> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            // The cast is checked at each call, so a reader that does not implement the sequential
            // reader interface fails here with an InvalidCastException rather than at
            // construction.
            return await ((IOrchestrationSequentialReader<ReminderOrchestrationModel>) reminderOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<PagedResult<ReminderOrchestrationModel>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await ((IOrchestrationSequentialReader<ReminderOrchestrationModel>) reminderOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<ReminderOrchestrationModel> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
        {
            return await ((IOrchestrationSequentialReader<ReminderOrchestrationModel>) reminderOrchestrationReader).HandleAsync(query, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}

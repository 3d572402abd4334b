/*
 * Runs the reminder orchestration's commands: create, rewind and terminate are forwarded to the
 * orchestration repository, while a process request works through due reminders. Processing fixes
 * a due time at the start, then repeatedly fetches up to 100 reminders due before it and sends
 * each one a process command through the reminder command handler. One result object, passed down
 * through the private methods, counts processed reminders. Its HasMore flag tells whether the run
 * stopped at its ten-minute limit rather than by running out of reminders.
 */
using System.Diagnostics;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands;
using Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Reminder.Queries;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Queries;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands
{
    public class ReminderOrchestrationCommandHandler : IReminderOrchestrationCommandHandler
    {
        private readonly IReminderOrchestrationQueryHandler reminderOrchestrationQueryHandler;
        private readonly IReminderQueryHandler reminderQueryHandler;
        private readonly IReminderCommandHandler reminderCommandHandler;
        private readonly IReminderOrchestrationRepository reminderOrchestrationRepository;

        public ReminderOrchestrationCommandHandler(
            IReminderOrchestrationRepository reminderOrchestrationRepository,
            IReminderOrchestrationQueryHandler reminderOrchestrationQueryHandler,
            IReminderQueryHandler reminderQueryHandler,
            IReminderCommandHandler reminderCommandHandler)
        {
            this.reminderOrchestrationRepository = reminderOrchestrationRepository;
            this.reminderOrchestrationQueryHandler = reminderOrchestrationQueryHandler;
            this.reminderQueryHandler = reminderQueryHandler;
            this.reminderCommandHandler = reminderCommandHandler;
        }
    
        /// <summary>
        /// Creates an orchestration with no input; the command's identifier and request are not
        /// passed on.
        /// </summary>
        public async Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            return await reminderOrchestrationRepository.CreateAsync(null, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await reminderOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task<ReminderOrchestrationModel> HandleAsync(ReminderOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await reminderOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// The result is filled in place by ProcessAsync and returned only after the whole run
        /// ends; an exception from any reminder propagates, and no partial result is returned.
        /// </summary>
        public async Task<ReminderOrchestrationProgressResultModel> HandleAsync(ReminderOrchestrationCommand<ReminderOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            var processResult = new ReminderOrchestrationProgressResultModel();

            await ProcessAsync(processResult, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                    
            return processResult;
        }
        private async Task ProcessAsync(ReminderOrchestrationProgressResultModel processResult, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            // Ten-minute budget for one run; when it is exceeded the caller gets HasMore = true
            // and can start another run.
            var cutoff = TimeSpan.FromMinutes(10);
            // Fixed once, so reminders that fall due during the run wait for a later run.
            var nextDateBefore = DateTime.UtcNow;

            while (true)
            {
                // Always the first page: the continuation token stays null, so the loop advances
                // only if processed reminders stop matching NextDateBefore.
                var reminders = await reminderQueryHandler.HandleAsync(new ReminderGetAllQuery()
                {
                    NextDateBefore = nextDateBefore,
                    PageParameters = new PageParametersModel()
                    {
                        ContinuationToken = null,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                // An empty or null page is the normal exit and the one that reports HasMore =
                // false.
                if (reminders == null || !reminders.Items.Any())
                {
                    processResult.HasMore = false;
                    break;
                }

                foreach (var reminder in reminders.Items)
                {
                    // Checked before each reminder rather than per page, so a run can stop
                    // mid-page; for example, 250 processed when ten minutes pass returns Processed
                    // = 250 and HasMore = true.
                    if (stopwatch.Elapsed > cutoff)
                    {
                        processResult.HasMore = true;
                        return;
                    }

                    await ProcessReminderAsync(reminder, processResult, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }

        private async Task ProcessReminderAsync(Bratalor.Lucid.Cloud.Domain.Reminder.Models.ReminderModel reminder, ReminderOrchestrationProgressResultModel processResult, CancellationToken cancellationToken)
        {
            await reminderCommandHandler.HandleAsync(new ReminderCommand<ReminderProcessRequest>(new ReminderIdentifier()
            {
                Id = reminder.Id
            },
           new ReminderProcessRequest()), 
            cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // Counted only after the process command completes without throwing.
            processResult.Processed++;
        }
    }
}

/*
 * Handles appointment confirmation orchestration commands: create, rewind and terminate go
 * straight to the orchestration repository, while the batch command sends confirmation requests.
 * For a batch, the accounts are loaded by id and kept only if their license lists the
 * "appointment" feature. For each kept account, the handler queries unarchived appointments that
 * start within the next 48 hours and have neither a confirmation request date nor a confirmation
 * date. It then sends one confirmation request command per appointment, one at a time, while a
 * shared result object counts the appointments found.
 */
namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands
{
    using Models;
    using Orchestration.Commands.Requests;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Transactions;
    using Bratalor.Insights.Cloud.Domain.Account.Models;
    using ZettaVision.CloudCore.Domain.Exceptions;
    using Bratalor.Insights.Cloud.Domain.Appointment.Commands;
    using Bratalor.Insights.Cloud.Domain.Appointment.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.Appointment.Queries;
    using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands.Requests;
    using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Infrastructure;
    using Bratalor.Insights.Cloud.Domain.Appointment.Models;
    using Bratalor.Insights.Cloud.Domain.Account.Queries;

    /// <summary>
    /// Handles appointment confirmation orchestration commands.
    /// </summary>
    public class AppointmentConfirmationOrchestrationCommandHandler : IAppointmentConfirmationOrchestrationCommandHandler
    {
        #region Private Non-Readonly Fields

        #endregion

        #region Private Readonly Fields

        /// <summary>
        /// Stores and updates the orchestration aggregate for create, rewind and terminate.
        /// </summary>
        private readonly IAppointmentConfirmationOrchestrationRepository appointmentConfirmationOrchestrationRepository;
        /// <summary>
        /// Finds the appointments that still need a confirmation request.
        /// </summary>
        private readonly IAppointmentQueryHandler appointmentQueryHandler;
        /// <summary>
        /// Sends the confirmation request command for each selected appointment.
        /// </summary>
        private readonly IAppointmentCommandHandler appointmentCommandHandler;
        /// <summary>
        /// Loads the accounts named in a batch request.
        /// </summary>
        private readonly IAccountQueryHandler accountQueryHandler;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AppointmentConfirmationOrchestrationCommandHandler"/> class.
        /// </summary>
        public AppointmentConfirmationOrchestrationCommandHandler(
            IAppointmentConfirmationOrchestrationRepository appointmentConfirmationOrchestrationRepository,
            IAppointmentQueryHandler appointmentQueryHandler,
            IAppointmentCommandHandler appointmentCommandHandler,
            IAccountQueryHandler accountQueryHandler)
        {
            this.appointmentConfirmationOrchestrationRepository = appointmentConfirmationOrchestrationRepository;
            this.appointmentQueryHandler = appointmentQueryHandler;
            this.appointmentCommandHandler = appointmentCommandHandler;
            this.accountQueryHandler = accountQueryHandler;
        }

        #endregion

        #region Public Methods



        /// <inheritdoc/>
        public async Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            // The command carries no data, so only the cancellation token is passed and the
            // repository builds the new orchestration.
            return await this.appointmentConfirmationOrchestrationRepository.CreateAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>

        public async Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            // Rewind uses the identifier from the command and the reason from its request.
            return await this.appointmentConfirmationOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>

        public async Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            // Terminate is built the same way as rewind, with the identifier and the request's
            // reason.
            return await this.appointmentConfirmationOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>

        public async Task<AppointmentConfirmationOrchestrationBatchResultModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<AppointmentConfirmationOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default)
        {
            // Starts at the model's defaults; the batch only increments Total on it.
            var result = new AppointmentConfirmationOrchestrationBatchResultModel();
            // A null or empty id list ends the batch before any account or appointment query is
            // made, even though AccountIds is marked Required.
            if (command.Request.AccountIds is null || !command.Request.AccountIds.Any())
            {
                return result;
            }

            // Accounts are loaded before the loop, so one query covers the whole id list.
            IEnumerable<AccountModel> accounts = await this.GetAccountsAsync(command.Request.AccountIds).ConfigureAwait(false);

            foreach (AccountModel account in accounts)
            {
                // Accounts are skipped when their feature id list is null, empty or lacks the
                // "appointment" entry.
                if (!(account.License.FeatureIds is null) && account.License.FeatureIds.Any() && account.License.FeatureIds.Contains("appointment"))
                {
                    // The appointment query runs per account, so each account adds one query.
                    IEnumerable<AppointmentModel> appointments = await this.GetConfirmationRequiredAppointmentsAsync(account.Id).ConfigureAwait(false);
                    foreach (AppointmentModel appointment in appointments)
                    {
                        // Total is counted before sending, so it also includes appointments whose
                        // send hits a concurrency conflict. For example, three found appointments
                        // with one conflict still give Total 3.
                        result.Total++;
                        // Each send is awaited before the next one starts, so appointments are
                        // processed strictly one after another.
                        await this.ProcessAppointmentConfirmationRequestAsync(appointment, result, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
             

            return result;
        }

        /// <summary>
        /// Gets the accounts to be processed.
        /// </summary>
        /// <param name="accountIds">The account ids.</param>
        /// <returns>A list of accounts.</returns>
        private async Task<IEnumerable<AccountModel>> GetAccountsAsync(IEnumerable<string> accountIds)
        {
            // Paged = false asks for all matching accounts in a single result, and a null Items
            // collection becomes an empty list so callers can always enumerate.
            return (await this.accountQueryHandler.HandleAsync(
                new Account.Queries.AccountGetAllQuery { Paged = false, Ids = accountIds }
            ).ConfigureAwait(false)).Items?.ToList() ?? new List<AccountModel>();
        }

        /// <summary>
        /// Gets the appointments that require a confirmation request.
        /// </summary>
        /// <param name="accountId">The account id.</param>
        /// <returns>A list of appointments.</returns>
        private async Task<IEnumerable<AppointmentModel>> GetConfirmationRequiredAppointmentsAsync(string accountId)
        {
            // The time is read once, so both ends of the window use the same instant: at 09:00 UTC
            // the window runs from 09:00 up to, but not including, 09:00 two days later.
            var currentDate = DateTime.UtcNow;

            // Only appointments with no confirmation request date and no confirmation date match,
            // so an appointment that already has a request is not picked up again by later
            // batches.
            return (await this.appointmentQueryHandler.HandleAsync(
                new AppointmentGetAllQuery
                {
                    Archived = false,
                    AccountId = accountId,
                    StartDateOnOrAfter = currentDate,
                    StartDateBefore = currentDate.AddHours(48),
                    HasConfirmationRequestDate = false,
                    HasConfirmationDate = false,
                    Paged = false
                }
            ).ConfigureAwait(false)).Items?.ToList() ?? new List<AppointmentModel>();
        }

        /// <summary>
        /// Sends a confirmation request for the given appointment.
        /// </summary>
        /// <param name="appointment">The active confirmation request appointment.</param>
        /// <param name="batchResult">The batch result.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        private async Task ProcessAppointmentConfirmationRequestAsync(AppointmentModel appointment, AppointmentConfirmationOrchestrationBatchResultModel batchResult, CancellationToken cancellationToken)
        {

            // Only OptimisticConcurrencyException is caught here; any other exception leaves
            // HandleAsync and ends the whole batch without a result.
            try
            {
                // The identifier carries the ETag from the query, so the request is tied to the
                // appointment version that was just read.
                await this.appointmentCommandHandler.HandleAsync(
                    new AppointmentCommand<AppointmentSendConfirmationRequestToClientRequest>(
                        new AppointmentIdentifier(appointment.AccountId, appointment.Id, appointment.ETag),
                        new AppointmentSendConfirmationRequestToClientRequest()
                    ),
                    cancellationToken
                ).ConfigureAwait(false);
            }
            catch (OptimisticConcurrencyException)
            {
                // Something is happening to the appointment as well - will catch it at the next batch
            }
        }

        #endregion

    }
}

/*
 * Drives a user e-mail sync run as an orchestration. Creating a run works out its start date from
 * the previous run's progress or input, while rewind and terminate pass straight to the
 * repository. A processing pass pages through users modified on or after that date, 100 per query.
 * For each user with an e-mail it refreshes the linked customer's e-mail when it differs, and it
 * asks the Lucid client service to update e-mails by user id. The counts of users checked,
 * customers updated and clients updated build up in one result model that is passed down through
 * the private helpers.
 */
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using System.Threading;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Queries;
using ZettaVision.CloudCore.Domain.User.Models;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Queries;
using Bratalor.Central.Cloud.Domain.Customer.Models;
using Bratalor.Central.Cloud.Domain.CustomerContact.Commands;
using System.Linq;
using Bratalor.Central.Cloud.Domain.CustomerContact.Commands.Requests;
using ZettaVision.CloudCore.Domain.Models;
using System;
using System.Net.Mail;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure.Models;
using Bratalor.Lucid.WebClient.Domain.Client;
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Auth0EmailSyncOrchestration.Commands
{
    public class Auth0EmailSyncOrchestrationCommandHandler : IAuth0EmailSyncOrchestrationCommandHandler
    {
        private readonly IAuth0EmailSyncOrchestrationRepository auth0EmailSyncOrchestrationRepository;
        /// <summary>
        /// Used here only to find the previous run, which decides where a new run starts.
        /// </summary>
        private readonly Queries.IAuth0EmailSyncOrchestrationQueryHandler auth0EmailSyncOrchestrationQueryHandler;
        private readonly ICustomerCommandHandler customerCommandHandler;
        private readonly ICustomerQueryHandler customerQueryHandler;
        /// <summary>
        /// Source of the user accounts, read one page at a time with a continuation token.
        /// </summary>
        private readonly IUserReader userReader;
        private readonly IEmailer emailer;
        /// <summary>
        /// Remote client service that gets one e-mail update for each user who has an e-mail.
        /// </summary>
        private readonly IClientWebClient lucidClientWebClient;

        public Auth0EmailSyncOrchestrationCommandHandler(
            IAuth0EmailSyncOrchestrationRepository auth0EmailSyncOrchestrationRepository,
            Queries.IAuth0EmailSyncOrchestrationQueryHandler auth0EmailSyncOrchestrationQueryHandler,
            ICustomerCommandHandler customerCommandHandler,
            ICustomerQueryHandler customerQueryHandler,
            IUserReader userReader,
            IEmailer emailer,
            IClientWebClient lucidClientWebClient)
        {
            this.auth0EmailSyncOrchestrationRepository = auth0EmailSyncOrchestrationRepository;
            this.auth0EmailSyncOrchestrationQueryHandler = auth0EmailSyncOrchestrationQueryHandler;
            this.customerCommandHandler = customerCommandHandler;
            this.customerQueryHandler = customerQueryHandler;
            this.userReader = userReader;
            this.emailer = emailer;
            this.lucidClientWebClient = lucidClientWebClient;
        }

        /// <summary>
        /// Creates a run with no caller input. Its CheckOnOrAfter is computed from the previous run
        /// and is null when no earlier run exists.
        /// </summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default)
        {
            var checkOnOrAfter = await this.GetCheckOnOrAfterAsync(cancellationToken).ConfigureAwait(false);
            var input = new Auth0EmailSyncOrchestrationInputModel()
            {
                CheckOnOrAfter = checkOnOrAfter
            };

            var result = await auth0EmailSyncOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Rewind and terminate both act on the run named by the identifier and pass the request's
        /// reason to the repository.
        /// </summary>
        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        public async Task<Auth0EmailSyncOrchestrationModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default)
        {
            return await auth0EmailSyncOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds where a new run starts: the last-modified date the previous run reached, else the
        /// start date that run was given, else null.
        /// </summary>
        private async Task<DateTime?> GetCheckOnOrAfterAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // When no earlier run exists, the lookup's ObjectNotFoundException is caught below
                // and null is returned, so the first run queries users with a null lower bound.
                var lastRun = await auth0EmailSyncOrchestrationQueryHandler.HandleAsync(new OrchestrationSequentialGetLastQuery(), cancellationToken).ConfigureAwait(false);
                // Progress wins over input, so a run that got through users up to some time
                // resumes from there. Example: input time A and progress time B give B; with no
                // progress, A is used.
                return lastRun.Progress?.LastCheckedLastModifiedDate ?? lastRun.Input?.CheckOnOrAfter;
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs one processing pass for the given input and returns the counters it gathered. A
        /// fresh result model starts every count at zero.
        /// </summary>
        public async Task<Auth0EmailSyncOrchestrationProcessResultModel> HandleAsync(Auth0EmailSyncOrchestrationCommand<Auth0EmailSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default)
        {
            var processResult = new Auth0EmailSyncOrchestrationProcessResultModel();
            var input = command.Request.Input;
            await ProcessAsync(input, processResult, cancellationToken).ConfigureAwait(false);
            return processResult;
        }

        /// <summary>
        /// Reads every page of users modified on or after input.CheckOnOrAfter, updates customers
        /// and clients, and writes the counts into processResult. The loop ends only when a page
        /// comes back without a continuation token.
        /// </summary>
        private async Task ProcessAsync(Auth0EmailSyncOrchestrationInputModel input, Auth0EmailSyncOrchestrationProcessResultModel processResult, CancellationToken cancellationToken = default)
        {
            string continuationToken = null;
            // Total of users returned across all pages of this pass, compared with 1000 once
            // paging ends.
            var queryCount = 0;
            // Stays fixed across pages; paging moves forward through the continuation token, not
            // through the date.
            var lastModifiedDateOnOrAfter = input.CheckOnOrAfter;
            do
            {
                // Sorted by created date ascending, 100 users per page; the token from the
                // previous page selects the next page.
                var result = await userReader.HandleAsync(new UserGetAllQuery
                {
                    LastModifiedDateOnOrAfter = lastModifiedDateOnOrAfter,
                    Sort = UserSortPropertyEnum.CreatedDate,
                    SortAscending = true,
                    PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 100
                    }
                }, cancellationToken).ConfigureAwait(false);

                // A null or empty page adds nothing to the counters.
                if (result != null && result.Items.Any())
                {
                    // Users without an e-mail are counted here even though the loop skips them
                    // below.
                    processResult.UsersChecked += result.Items.Count();
                    queryCount += result.Items.Count();
                    // Overwritten on each non-empty page, so it ends as the last-modified date of
                    // the last user on the last non-empty page.
                    processResult.LastCheckedLastModifiedDate = result.Items.Last().AggregateInfo.LastModifiedDate;
                    foreach (var user in result.Items)
                    {
                        // A user without an e-mail has none to pass on to its customer or Lucid clients.
                        if (string.IsNullOrEmpty(user.Email))
                        {
                            continue;
                        }

                        // ProcessCustomerAsync returns true only when a customer was found and its
                        // e-mail differed, so CustomersUpdated counts the refresh commands sent.
                        if (await ProcessCustomerAsync(user, cancellationToken).ConfigureAwait(false))
                        {
                            processResult.CustomersUpdated++;
                        }

                        // The client update is sent for every user with an e-mail, even when the
                        // customer e-mail already matched. It is keyed by user id, and the identifier
                        // stays empty.
                        var clientUpdate = await this.lucidClientWebClient.HandleAsync(new Bratalor.Lucid.Cloud.Domain.Client.Commands.ClientCommand<Lucid.Cloud.Domain.Client.Commands.Requests.ClientUpdateEmailWithUserIdRequest>(new Lucid.Cloud.Domain.Client.Commands.ClientIdentifier(), new Lucid.Cloud.Domain.Client.Commands.Requests.ClientUpdateEmailWithUserIdRequest {
                            Email = user.Email,
                            UserId = user.Id
                        },
                        null),
                        cancellationToken).ConfigureAwait(false);

                        // Adds the number of clients the service reported as updated; a reply of
                        // zero leaves the total unchanged.
                        if (clientUpdate.Updated != 0)
                        {
                            processResult.LucidClientUpdated = processResult.LucidClientUpdated + clientUpdate.Updated;
                        }
                    }
                }

                // No token means the last page has been read. A pass that read 1000 or more users
                // sets IsMoreUserAccounts: ten full pages of 100 give 1000 and set it, while 999
                // users leave it false.
                if (result.ContinuationToken == null)
                {
                    if (queryCount < 1000)
                    {
                        break;
                    }
                    else
                    {
                        processResult.IsMoreUserAccounts = true;
                        break;
                    }
                }

                // Carries the token forward so that the next query returns the following page.
                continuationToken = result.ContinuationToken;
            } while (true);
            return;
        }

        /// <summary>
        /// Sends a refresh command for the customer linked to the user when their e-mails differ,
        /// and returns whether it sent one. A user with no customer gives false.
        /// </summary>
        private async Task<bool> ProcessCustomerAsync(UserModel user, CancellationToken cancellationToken = default)
        {
            // A null user throws ArgumentNullException without a parameter name.
            if (user == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                // The customer is looked up by user id. When none exists, the
                // ObjectNotFoundException is caught below and false is returned.
                var customer = await customerQueryHandler.HandleAsync(new CustomerGetByUserIdQuery { UserId = user.Id }, cancellationToken).ConfigureAwait(false);

                var userEmail = user.Email;
                var customerEmail = customer.Email;

                // A null e-mail on only one side counts as changed.
                var emailChanged = !string.Equals(userEmail, customerEmail, StringComparison.InvariantCultureIgnoreCase);
                // Case is ignored, so e-mails that differ only in letter case return false and
                // send no refresh.
                if (!emailChanged)
                {
                    return false;
                }

                // The refresh request carries no e-mail value, only the customer identifier.
                await customerCommandHandler.HandleAsync(new CustomerCommand<Customer.Commands.Requests.CustomerRefreshUserEmailRequest>(new CustomerIdentifier(customer.Id), new Customer.Commands.Requests.CustomerRefreshUserEmailRequest()), cancellationToken).ConfigureAwait(false);
                return true;
            }
            catch (ObjectNotFoundException)
            {
            }
            // Reached only after the customer lookup found nothing.
            return false;
        }
    }
}

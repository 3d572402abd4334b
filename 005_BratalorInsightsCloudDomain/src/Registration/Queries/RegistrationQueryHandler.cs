/*
 * Answers registration read queries by delegating to injected readers. Lookups by id, paged lists
 * and event history go straight to the registration and aggregate event readers. The detailed
 * history loads that page of events first and then enriches it through the account and
 * administrator readers. Availability checks combine sources: an email is taken when any user
 * holds it, and a user id is taken when an account or a registration still in Processing uses it.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Insights.Cloud.Domain.Account.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.Account.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Account.Queries;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Registration.Models;


namespace Bratalor.Insights.Cloud.Domain.Registration.Queries
{
    public class RegistrationQueryHandler : IRegistrationQueryHandler
    {
        #region Private Fields

        /// <summary>
        /// Set once in the constructor and only read afterwards, so the handler keeps no per-call
        /// state between queries.
        /// </summary>
        private readonly IAccountReader accountReader;
        private readonly IUserReader userReader;
        private readonly IAdministratorReader administratorReader;
        private readonly AccountPropertyCalculator accountPropertyCalculator;
        private readonly IRegistrationReader registrationReader;
        private readonly IAggregateEventReader aggregateEventReader;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores each dependency as given, with no null checks, so a null reader fails only when a
        /// method uses it.
        /// </summary>
        public RegistrationQueryHandler(
            IRegistrationReader registrationReader, 
            IAggregateEventReader aggregateEventReader,
            IAccountReader accountReader,
            IUserReader userReader,
            IAdministratorReader administratorReader,
            AccountPropertyCalculator accountPropertyCalculator)
        {
            this.accountReader = accountReader;
            this.userReader = userReader;
            this.administratorReader = administratorReader;
            this.accountPropertyCalculator = accountPropertyCalculator;
            this.registrationReader = registrationReader;
            this.aggregateEventReader = aggregateEventReader;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Pass-through; every await in this class uses ConfigureAwait(false), so continuations do
        /// not resume on a captured synchronization context.
        /// </summary>
        public async Task<RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        public async Task<PagedResult<RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Pages the registration's events in the requested order. The lambda does not run here; if
        /// the event reader calls it, it loads the registration by query.Id with this call's
        /// cancellation token.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            return await aggregateEventReader.GetAllAsync<RegistrationModel>(() => registrationReader.HandleAsync(new RegistrationGetByIdQuery{Id = query.Id}, cancellationToken), query, query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the plain events query first, then adds details to that page through the account
        /// and administrator readers. A null inner Query throws before any reader is called.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            var aggregateEventModels = await HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await AggregateEventReaderExtensions.GetAllWithDetailsAsync(accountReader, administratorReader, aggregateEventModels, cancellationToken).ConfigureAwait(false);
        }

        public async Task<RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            // The normalized value is what gets looked up, but both replies echo the raw
            // query.Email, so callers get back their own input.
            var email = query.Email.NormalizeAndValidate(nameof(query.Email));
            var existingUser = await GetUserWithEmailAsync(email, cancellationToken).ConfigureAwait(false);
            // Counts as free when no user matches; see GetUserWithEmailAsync.
            if (existingUser == null)
            {
                return new RegistrationEmailAvailableModel { Available = true, Email = query.Email };
            }
            return new RegistrationEmailAvailableModel { Available = false, Email = query.Email };
        }

        /// <summary>
        /// Returns false as soon as either source claims the id, and true only when both find
        /// nothing; for example, no account plus one Processing registration gives false.
        /// </summary>
        public async Task<bool> HandleAsync(RegistrationGetUserIdAvailableQuery query, CancellationToken cancellationToken = new CancellationToken())
        {
            // Unlike the email path, the id is only validated and not normalized, so the lookups
            // use it as given.
            query.UserId.Validate(nameof(query.UserId));

            if (await GetFirstAccountByUserIdAsync(query.UserId, cancellationToken).ConfigureAwait(false) != null)
            {
                return false;
            }

            // Only registrations in Processing block the id; registrations in any other process
            // status do not.
            if (await GetFirstPendingRegistrationByUserIdAsync(query.UserId, cancellationToken).ConfigureAwait(false) != null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Requests at most one account; Items?. with FirstOrDefault turns a null or empty item
        /// list into a null result.
        /// </summary>
        private async Task<AccountModel> GetFirstAccountByUserIdAsync(string userId, CancellationToken cancellationToken = new CancellationToken())
        {
            var existingAccount = (await accountReader.HandleAsync(new AccountGetAllQuery { UserId = userId, PageParameters = new PageParametersModel
            {
                MaxItemCount = 1
            } }, cancellationToken).ConfigureAwait(false)).Items?.FirstOrDefault();
            if (existingAccount == null)
            {
                return null;
            }
            // Adds license-derived properties to the found account, computed as of the current UTC
            // time.
            accountPropertyCalculator.AddLicenseProperties(existingAccount, System.DateTime.UtcNow);
            return existingAccount;
        }

        /// <summary>
        /// Same one-item lookup as for accounts, filtered to this user id and to process status
        /// Processing.
        /// </summary>
        private async Task<RegistrationModel> GetFirstPendingRegistrationByUserIdAsync(string userId, CancellationToken cancellationToken = new CancellationToken())
        {
            return (await registrationReader.HandleAsync(new RegistrationGetAllQuery { UserId = userId, ProcessInfoStatus = RegistrationProcessInfoStatusEnum.Processing, PageParameters = new PageParametersModel
            {
                MaxItemCount = 1
            } }, cancellationToken).ConfigureAwait(false)).Items?.FirstOrDefault();
        }

        private async Task<UserModel> GetUserWithEmailAsync(string email, CancellationToken cancellationToken = new CancellationToken())
        {
            email.Validate(nameof(email));
            // Unlike the other lookups, no MaxItemCount is sent, even though only the first
            // returned user is used.
            var existingUsers = await userReader.HandleAsync(new UserGetAllQuery { Email = email }, cancellationToken).ConfigureAwait(false);
            // Returns the first matching user, or null when no user matches; any match means the
            // address is in use.
            return existingUsers.Items?.FirstOrDefault();
        }
        #endregion
    }
}

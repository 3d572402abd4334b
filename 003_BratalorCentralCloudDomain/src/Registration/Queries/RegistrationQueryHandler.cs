/*
 * Answers registration queries by reading from the registration store and, for single and list
 * results, filling calculated properties on each model in place before returning it. Unpaged list
 * reads gather registrations by id through AggregateReaderIterator, and counts add up per-page
 * results by following continuation tokens. Event queries delegate to the aggregate event reader
 * with a loader for the current registration, and can then be enriched with administrator details.
 * The email check looks up a platform user and a Chargify customer by the normalized email, may
 * send a customer command as a side effect, and reports availability from the user lookup alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using Bratalor.Central.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Infrastructure;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Validators;
using Bratalor.Central.Cloud.Domain.Customer.Commands;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Registration.CalculatedProperties;
using Bratalor.Central.Cloud.Domain.Registration.Infrastructure;
using Bratalor.Central.Cloud.Domain.Registration.Models;
using Bratalor.Chargify.Domain.Customer.Models;
using Bratalor.Chargify.Domain.Customer.Queries;
using Bratalor.Chargify.Domain.Metafield;

namespace Bratalor.Central.Cloud.Domain.Registration.Queries
{
    public class RegistrationQueryHandler : IRegistrationQueryHandler
    {
        private readonly Bratalor.Central.Cloud.Domain.Administrator.Infrastructure.IAdministratorReader administratorReader;
        private readonly Bratalor.Chargify.Domain.Customer.ICustomerWebClient customerWebClient;
        private readonly Bratalor.Central.Cloud.Domain.Registration.CalculatedProperties.RegistrationPropertyCalculator registrationPropertyCalculator;
        private readonly Bratalor.Chargify.Domain.Metafield.IMetafieldWebClient metafieldWebClient;
        private readonly Bratalor.Central.Cloud.Domain.Common.Infrastructure.ICache cache;
        private readonly Bratalor.Central.Cloud.Domain.Customer.Commands.ICustomerCommandHandler customerCommandHandler;
        private readonly ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure.IAggregateEventReader aggregateEventReader;
        private readonly Bratalor.Central.Cloud.Domain.Registration.Infrastructure.IRegistrationReader registrationReader;
        private readonly ZettaVision.CloudCore.Domain.User.Infrastructure.IUserReader userReader;

        public RegistrationQueryHandler(Bratalor.Central.Cloud.Domain.Registration.Infrastructure.IRegistrationReader registrationReader, ZettaVision.CloudCore.Domain.AggreateEvent.Infrastructure.IAggregateEventReader aggregateEventReader, ZettaVision.CloudCore.Domain.User.Infrastructure.IUserReader userReader, Bratalor.Central.Cloud.Domain.Administrator.Infrastructure.IAdministratorReader administratorReader, Bratalor.Chargify.Domain.Customer.ICustomerWebClient customerWebClient, Bratalor.Central.Cloud.Domain.Registration.CalculatedProperties.RegistrationPropertyCalculator registrationPropertyCalculator, Bratalor.Chargify.Domain.Metafield.IMetafieldWebClient metafieldWebClient, Bratalor.Central.Cloud.Domain.Common.Infrastructure.ICache cache, Bratalor.Central.Cloud.Domain.Customer.Commands.ICustomerCommandHandler customerCommandHandler)
        {
            this.userReader = userReader;
            this.administratorReader = administratorReader;
            this.customerWebClient = customerWebClient;
            this.registrationPropertyCalculator = registrationPropertyCalculator;
            this.metafieldWebClient = metafieldWebClient;
            this.cache = cache;
            this.customerCommandHandler = customerCommandHandler;
            this.registrationReader = registrationReader;
            this.aggregateEventReader = aggregateEventReader;
        }

        /// <summary>
        /// Reads one registration, then lets the property calculator fill its derived values on the
        /// same object, so callers get a complete model from a single read.
        /// </summary>
        public async Task<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationModel> HandleAsync(RegistrationGetByIdQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            var registration = await this.registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);

            this.registrationPropertyCalculator.AddProperties(registration);

            return registration;
        }

        /// <summary>
        /// Paged queries go straight to the reader. Unpaged ones must name ids and collect every
        /// matching registration before calculated properties are added to each item.
        /// </summary>
        public async Task<ZettaVision.CloudCore.Domain.PagedResult<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationModel>> HandleAsync(RegistrationGetAllQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Paged false requires at least one id: a null or empty Ids list throws
            // InvalidOperationException before any read happens.
            if (!query.Paged)
            {
                if (query.Ids == null || !query.Ids.Any())
                {
                    throw new System.InvalidOperationException("Cannot set paged = false if Ids are empty");
                }
            }

            ZettaVision.CloudCore.Domain.PagedResult<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationModel> registrations;
            if (query.Paged)
                registrations = await this.registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            else
            {
                // Each call of the delegate receives page parameters and a set of ids supplied by
                // AggregateReaderIterator, and the items it gathers become the full result.
                var items = await AggregateReaderIterator.GetAllWithIdsAsync<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationModel>(
                    async (ZettaVision.CloudCore.Domain.Models.PageParametersModel p, System.Collections.Generic.IEnumerable<string> ids) =>
                    {
                        // Overwrites Ids and PageParameters on the caller's query object before
                        // each read, so afterwards the query holds the last values the iterator
                        // passed.
                        query.Ids = ids;
                        query.PageParameters = p;
                        return await this.registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
                    }, query.Ids, 1000, 400).ConfigureAwait(false);

                // ContinuationToken is null because every matching item is already in Items, so
                // there is no further page to request.
                registrations = new ZettaVision.CloudCore.Domain.PagedResult<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationModel>()
                {
                    Items = items,
                    ContinuationToken = null
                };
            }

            // A null Items list skips the calculation and is returned as is.
            if (registrations.Items != null)
            {
                foreach (var registration in registrations.Items)
                {
                    this.registrationPropertyCalculator.AddProperties(registration);
                }
            }

            return registrations;
        }

        /// <summary>
        /// Counts registrations by calling the reader once per page. Each call replaces the inner
        /// query's page parameters with only the continuation token it is given, and GetSumAsync
        /// adds the per-page results into one sum.
        /// </summary>
        public async System.Threading.Tasks.Task<Bratalor.Central.Cloud.Domain.Common.Models.IntResultModel> HandleAsync(RegistrationGetCountQuery query, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var sum = await AggregateReaderIterator.GetSumAsync(async (string continuationToken) =>
            {
                query.Query.PageParameters = new ZettaVision.CloudCore.Domain.Models.PageParametersModel()
                {
                    ContinuationToken = continuationToken,
                };
                return await this.registrationReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
            }).ConfigureAwait(false);

            return new Bratalor.Central.Cloud.Domain.Common.Models.IntResultModel()
            {
                Value = sum
            };
        }

        /// <summary>
        /// Gives the event reader a delegate that reloads the current registration by query.Id with
        /// the same cancellation token, along with the query, ordering flag and page parameters.
        /// </summary>
        public async Task<PagedResult<AggregateEventModel>> HandleAsync(RegistrationGetAllEventsQuery query, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await this.aggregateEventReader.GetAllAsync<RegistrationModel>(() =>
           {
               return this.registrationReader.HandleAsync(new RegistrationGetByIdQuery() { Id = query.Id }, cancellationToken);
           }, query,
            query.OrderReversed, query.PageParameters, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Reuses the plain events handler on the inner query, then hands that page to the
        /// administrator reader to attach details, so paging and ordering follow query.Query.
        /// </summary>
        public async Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(RegistrationGetAllEventsWithDetailsQuery query, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            var events = await this.HandleAsync(query.Query, cancellationToken).ConfigureAwait(false);
            return await this.administratorReader.GetAllWithDetailsAsync(events, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Both lookups use the normalized email returned here, while the result echoes query.Email
        /// as it was given.
        /// </summary>
        public async System.Threading.Tasks.Task<Bratalor.Central.Cloud.Domain.Registration.Models.RegistrationEmailAvailableModel> HandleAsync(RegistrationGetEmailAvailableQuery query, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            string email = EmailValidator.NormalizeAndValidate(query.Email, "Email");

            var user = await this.GetUserWithEmailAsync(email, cancellationToken).ConfigureAwait(false);

            /// Chargify is the source of truth for emails
            var customer = await this.GetCustomerWithEmailAsync(email, cancellationToken).ConfigureAwait(false);

            // The customer command is sent only when a user exists and a customer with an empty
            // Reference is found. A found user and a customer with null Reference send it and
            // return Available false. No user but a found customer send nothing and return
            // Available true with CustomerId set.
            if (user != null)
            {
                // Some users are not linked because of as historical issues or migrations
                if (string.IsNullOrEmpty(customer?.Reference) && customer != null)
                {
                    // Awaited before the result is built, so any failure in the command propagates
                    // and no availability result is returned.
                    await this.customerCommandHandler.HandleAsync(new CustomerCommand<CustomerAddUserIdIfNeededRequest>(new Bratalor.Central.Cloud.Domain.Customer.Commands.CustomerIdentifier(customer.Id.ToString()), new CustomerAddUserIdIfNeededRequest()), cancellationToken).ConfigureAwait(false);
                }
            }

            // Available depends only on the user lookup. CustomerId is the Chargify customer id as
            // a string, or null when none was found.
            return new RegistrationEmailAvailableModel()
            {
                Available = user == null,
                UserId = user?.Id,
                Email = query.Email,
                CustomerId = customer != null ? customer.Id.ToString() : null
            };
        }

        /// <summary>
        /// Returns a user only when exactly one matches the email. Zero matches, a null Items list,
        /// or two or more matches all give null, which the caller reports as the email being free.
        /// </summary>
        private async Task<UserModel?> GetUserWithEmailAsync(string email, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(email, nameof(email));

            var pagedUsers = await this.userReader.HandleAsync(new UserGetAllQuery()
            {
                Email = email
            }, cancellationToken).ConfigureAwait(false);

            if (pagedUsers.Items == null || pagedUsers.Items.Count() != 1)
                return null;

            return pagedUsers.Items.Single();

        }

        /// <summary>
        /// Turns ObjectNotFoundException from the Chargify customer client into null, so a missing
        /// customer is a normal outcome. Any other exception propagates to the caller.
        /// </summary>
        private async Task<CustomerModel?> GetCustomerWithEmailAsync(string email, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(email, nameof(email));

            try
            {
                return await this.customerWebClient.HandleAsync(new CustomerGetByEmailQuery()
                {
                    Email = email
                }).ConfigureAwait(false);
            }
            catch (ObjectNotFoundException)
            {
                return null;
            }
        }
    }

}

/*
 * Answers user queries: role lookup from administrator records, lookup by id or by email, and
 * paged listing. Id lookup and listing pass straight through to the user reader. Email lookup
 * normalizes the address, gathers every matching user across all pages and requires exactly one
 * match. Role lookup turns each administrator role into a user role by matching names.
 */
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Queries;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.User.Models;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;

namespace Bratalor.Insights.Cloud.Domain.User.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using ZettaVision.CloudCore.Domain;

    public class UserQueryHandler : IUserQueryHandler
    {
        private readonly IAdministratorReader administratorReader;

        private readonly IUserReader userReader;

        public UserQueryHandler(IAdministratorReader administratorReader, IUserReader userReader)
        {
            this.administratorReader = administratorReader;
            this.userReader = userReader;
        }

        /// <summary>
        /// Collects roles from every administrator record for the user, with no archive filter.
        /// Only roles whose names parse as an InsightsUserRoleEnum value are kept; others are
        /// dropped without error. Unlike the command handler, it adds no InsightsAdministrator role
        /// just for having a record, and the hash set removes repeats.
        /// </summary>
        public async Task<IEnumerable<InsightsUserRoleEnum>> HandleAsync(UserGetRolesByIdQuery query, CancellationToken cancellationToken = default)
        {
            var roleHashset = new HashSet<InsightsUserRoleEnum>();

            var administratorResult = await this.administratorReader.HandleAsync(new AdministratorGetAllQuery { UserId = query.Id }, cancellationToken).ConfigureAwait(false);

            foreach (var administrator in administratorResult.Items)
            {
                if (administrator.Roles != null)
                {
                    foreach (var rolesAdministratorRole in administrator.Roles)
                    {
                        if (Enum.TryParse(rolesAdministratorRole.ToString(), out InsightsUserRoleEnum role))
                        {
                            roleHashset.Add(role);
                        }
                    }
                }
            }

            return roleHashset.ToList();
        }

        public async Task<UserModel> HandleAsync(UserGetByIdQuery query, CancellationToken cancellationToken = default)
        {
            return await this.userReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Validates that an email is given, then normalizes it and writes it back to the query, so
        /// the search and the error message both use the normalized form. Pages are fetched with
        /// the reader's default page size until the continuation token is null. Zero matches and
        /// more than one match both throw ObjectNotFoundException, so a duplicated email is
        /// reported as not found.
        /// </summary>
        public async Task<UserModel> HandleAsync(UserGetByEmailQuery query, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(query.Email, nameof(query.Email));

            query.Email = EmailValidator.NormalizeAndValidate(query.Email, nameof(query.Email));

            var users = new List<UserModel>();
            string continuationToken = null;
            do
            {
                var pagedResult = await this.userReader.HandleAsync(
                    new UserGetAllQuery
                    {
                        Email = query.Email,
                        PageParameters = new PageParametersModel
                        {
                            ContinuationToken = continuationToken,
                        },
                    },
                    cancellationToken).ConfigureAwait(false);

                if (pagedResult.Items != null && pagedResult.Items.Any())
                {
                    users.AddRange(pagedResult.Items);
                }

                if (pagedResult.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = pagedResult.ContinuationToken;
            }
            while (true);

            if (users.Count() != 1)
            {
                throw new ObjectNotFoundException($"User with email {query.Email} not found");
            }

            return users.Single();
        }

        public async Task<PagedResult<UserModel>> HandleAsync(UserGetAllQuery query, CancellationToken cancellationToken = default)
        {
            return await this.userReader.HandleAsync(query, cancellationToken).ConfigureAwait(false);
        }
    }
}

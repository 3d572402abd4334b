/*
 * Brings a user's stored roles in line with the administrator, account and remote-user records
 * that exist for that user. UpdateRolesAsync loads the user aggregate and derives the wanted roles
 * through GetUserRolesAsync, HasAccountAsync and HasRemoteUserAsync. It applies those roles
 * together with the full managed set from GetUserRoles, then saves only when the roles changed.
 * Writes that hit an optimistic concurrency conflict are retried with a fresh load.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Providers;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using ZettaVision.CloudCore.Domain.User.Commands;
using System.Collections.Generic;
using Bratalor.Lucid.Cloud.Domain.Administrator.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Administrator.Queries;
using System;
using Bratalor.Lucid.Cloud.Domain.Administrator.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.Account.Queries;
using Bratalor.Lucid.Cloud.Domain.TextTranslation.Queries;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public class UserRoleUpdater
    {
        private readonly IAdministratorReader administratorReader;
        private readonly IUserRepository userRepository;
        private readonly IAccountReader accountReader;
        private readonly IRemoteUserReader remoteUserReader;

        public UserRoleUpdater(
            IAdministratorReader administratorReader,
            IUserRepository userRepository,
            IAccountReader accountReader,
            IRemoteUserReader remoteUserReader
        )
        {

            this.administratorReader = administratorReader;
            this.userRepository = userRepository;
            this.accountReader = accountReader;
            this.remoteUserReader = remoteUserReader;
        }



        /// <summary>
        /// Returns true when new roles were saved and false when nothing changed. There are at most
        /// five save attempts. The fifth conflict is rethrown.
        /// </summary>
        public async Task<bool> UpdateRolesAsync(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var tryCount = 1;
            while (true)
            {
                // The aggregate is reloaded on every pass so a retry works from the latest version
                // instead of the stale one that conflicted.
                var userAggregateWithMetadata = await userRepository.LoadAsync(new UserIdentifier(userId), cancellationToken).ConfigureAwait(false);

                // A snapshot is taken before Apply so the result can be compared afterwards. Null
                // roles count as an empty list.
                var currentRoles = userAggregateWithMetadata.Aggregate.Roles?.ToList() ?? new List<string>();
                var userRoles = await GetUserRolesAsync(userId, cancellationToken).ConfigureAwait(false);

                var request = new UserReplaceRoleSubsetRequest
                {
                    Roles = userRoles,
                    RoleSubset = GetUserRoles()
                };
                // The request carries the derived roles, which may be null, and every role name
                // this class manages.
                userAggregateWithMetadata.Aggregate.Apply(request);

                var newRoles = userAggregateWithMetadata.Aggregate.Roles?.ToList() ?? new List<string>();


                // Skips the write when Apply left the roles unchanged, so unchanged users cause no
                // update.
                if (ListMatcher.Equals(currentRoles, newRoles))
                {
                    return false;
                }

                try
                {
                    await userRepository.UpdateAsync(userAggregateWithMetadata, cancellationToken).ConfigureAwait(false);
                    return true;
                }
                catch (OptimisticConcurrencyException)
                {
                    // tryCount starts at 1, so the conflict on the fifth attempt is rethrown.
                    if (tryCount >= 5)
                    {
                        throw;
                    }
                    tryCount++;
                    // Waits one second before reloading. Cancellation during the wait ends the
                    // method with a cancellation exception.
                    await Task.Delay(1000, cancellationToken).ConfigureAwait(false);
                }
            }
        }


        /// <summary>
        /// Lists every role name this class manages: each AdministratorRoleEnum value name in
        /// sorted order, followed by the three fixed Lucid roles.
        /// </summary>
        static IEnumerable<string> GetUserRoles()
        {
            var roles = Enum.GetValues(typeof(AdministratorRoleEnum))
                .Cast<AdministratorRoleEnum>()
                .Select(r => r.ToString())
                .OrderBy(r => r)
                .ToList();

            roles.Add("LucidAdministrator");
            roles.Add("LucidAccountUser");
            roles.Add("LucidRemoteUser");

            return roles;
        }


        /// <summary>
        /// The HashSet removes duplicate role names across several administrator records. Returns
        /// null when no role applies, and otherwise a sorted list.
        /// </summary>
        private async Task<IEnumerable<string>> GetUserRolesAsync(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var rolesHashset = new HashSet<string>();

            // Only non-archived administrator records grant roles.
            var administratorResponse = await administratorReader.HandleAsync(new AdministratorGetAllQuery
            {
                UserId = userId,
                Archived = false
            }, cancellationToken).ConfigureAwait(false);

            if(administratorResponse.Items != null && administratorResponse.Items.Any())
            {
                // Any matching administrator record grants "LucidAdministrator", even one with no
                // roles.
                rolesHashset.Add("LucidAdministrator");
                foreach(var administrator in administratorResponse.Items)
                {
                    if(administrator.Roles != null && administrator.Roles.Any())
                    {
                        foreach(var role in administrator.Roles)
                        {
                            rolesHashset.Add(role.ToString());
                        }
                    }
                }
            }

            if(await HasAccountAsync(userId, cancellationToken).ConfigureAwait(false))
            {
                rolesHashset.Add("LucidAccountUser");
            }

            if(await HasRemoteUserAsync(userId, cancellationToken).ConfigureAwait(false))
            {
                rolesHashset.Add("LucidRemoteUser");
            }


            if (rolesHashset.Count == 0)
            {
                return null;
            }

            return rolesHashset.ToList().OrderBy(r => r).ToList();
        }

        /// <summary>
        /// Asks for one account per page and returns true on the first item. It keeps following
        /// continuation tokens because a page can come back empty while more remain.
        /// </summary>
        private async Task<bool> HasAccountAsync(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(userId, nameof(userId));

            string continuationToken = null;

            while(true)
            {
                var result = await accountReader.HandleAsync(new AccountGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken,
                        MaxItemCount = 1
                    },
                    UserId = userId
                }, cancellationToken).ConfigureAwait(false);

                if(result.Items != null && result.Items.Any())
                {
                    return true;
                }

                if(result.ContinuationToken == null)
                {
                    break;
                }

                continuationToken = result.ContinuationToken;
            }

            return false;
        }


        /// <summary>
        /// Existence is tested by fetching the remote user by id. Only ObjectNotFoundException
        /// means absent, and any other exception propagates.
        /// </summary>
        private async Task<bool> HasRemoteUserAsync(string userId, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(userId, nameof(userId));

            try
            {
                await remoteUserReader.HandleAsync(new RemoteUserGetByIdQuery
                {
                    Id = userId
                }, cancellationToken).ConfigureAwait(false);

                return true;
            }
            catch(ObjectNotFoundException)
            {
                return false;
            }
        }
    }
}

/*
 * Looks up the single user with a given email, returning null unless exactly one user matches.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using ZettaVision.CloudCore.Domain.User.Infrastructure;
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain.User.Queries;
using System;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class UserReaderExtensions
    {
        public static async Task<UserModel> GetUserWithEmail(
            this IUserReader userReader,
            string email,
            CancellationToken cancellationToken = default(CancellationToken)
        )
        {
            // Rejects a missing email before any query runs. The email is passed exactly as given,
            // without normalizing.
            RequiredStringValidator.Validate(email, nameof(email));

            var result = await userReader.HandleAsync(new UserGetAllQuery
            {
                Email = email
            }, cancellationToken).ConfigureAwait(false);

            // No match and more than one match both return null, so the caller cannot tell a
            // missing user from an ambiguous one.
            if(result.Items == null || result.Items.Count() != 1)
            {
                return null;
            }

            return result.Items.Single();
        }


    }
}

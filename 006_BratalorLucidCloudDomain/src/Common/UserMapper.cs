/*
 * Copies a user's profile fields and roles into a UserSummaryModel. A null user throws
 * NullReferenceException at the first property read.
 */
using ZettaVision.CloudCore.Domain.User.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Common
{
    public static class UserMapper
    {

        public static UserSummaryModel Map(UserModel user)
        {
            return new UserSummaryModel
            {
                Email = user.Email,
                FamilyName = user.FamilyName,
                GivenName = user.GivenName,
                Id = user.Id,
                Name = user.Name,
                Phone = user.Phone,
                PictureFromConnection = user.PictureFromConnection,
                PictureFromUser = user.PictureFromUser,
                Roles = user.Roles
            };


        }

    }
}

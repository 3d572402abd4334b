/*
 * Converts a Litmos user record into the local user model, keeping the Litmos id and the caller's
 * own user id side by side.
 */
using System;
using Bratalor.Central.Cloud.Domain.LitmosUser.Models;
using Bratalor.Litmos.Domain.User.Models;

namespace Bratalor.Central.Cloud.Domain.LitmosUser
{
    public class LitmosUserMapper
    {
        /// <summary>
        /// Most fields are copied as they are; only LastLogin is converted, from text into a
        /// nullable date.
        /// </summary>
        public static LitmosUserModel MapToLitmosUser(UserModel user, string bratalorUserId)
        {
            return new LitmosUserModel
            {
                LitmosUserId = user.Id,
                Id = bratalorUserId,
                UserName = user.UserName,
                FirstName = user.FirstName,
                LastName = user.LastName,
                FullName = user.FullName,
                Email = user.Email,
                LastLogin = GetDateTime(user.LastLogin),
                LoginKey = user.LoginKey,
                AccessLevel = user.AccessLevel,
                Active = user.Active
            };
        }

        /// <summary>
        /// Turns a last-login string into a date, returning null rather than throwing when the text
        /// is null, empty or cannot be parsed.
        /// </summary>
        private static DateTime? GetDateTime(string lastLogin)
        {
            if (string.IsNullOrEmpty(lastLogin))
                return null;
            DateTime dateTime;
            try
            {
                // DateTime.Parse reads the text using the current culture, so the same string can
                // parse differently on hosts with different culture settings.
                dateTime = DateTime.Parse(lastLogin);
            }
            catch
            {
                return null;
            }

            return dateTime;
        }
    }
}

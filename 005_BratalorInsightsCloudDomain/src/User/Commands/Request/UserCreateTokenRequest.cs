/*
 * Options for creating a user token: a set of roles, the InvertRoles and UseNullForUserId
 * switches, and an optional expiration date.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.User.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.User.Models;

namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    public class UserCreateTokenRequest : IUserRequest
    {
        /// <summary>
        /// Both switches start false, so leaving them unset keeps them off.
        /// </summary>
        public UserCreateTokenRequest()
        {
            InvertRoles = false;
            UseNullForUserId = false;
        }

        public IEnumerable<InsightsUserRoleEnum> Roles { get; set; }

        public bool InvertRoles { get; set; }

        public bool UseNullForUserId { get; set; }

        /// <summary>
        /// Nullable, so it can be left without a value.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
    }
}

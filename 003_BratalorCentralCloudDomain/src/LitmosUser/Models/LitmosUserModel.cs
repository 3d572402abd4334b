/*
 * Holds one user's Litmos data next to the local id, together with an optional last-login time.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Models
{
    public class LitmosUserModel
    {
        /// <summary>
        /// The id from Litmos, kept apart from Id, which holds the caller's own user id.
        /// </summary>
        public string LitmosUserId { get; set; }
        public string UserName { get; set; }
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string AccessLevel { get; set; }
        public bool Active { get; set; }
        public DateTime? LastLogin { get; set; }
        public string LoginKey { get; set; }
    }
}

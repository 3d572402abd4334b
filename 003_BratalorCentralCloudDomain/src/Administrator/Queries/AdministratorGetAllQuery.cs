/*
 * Filter and paging criteria for listing administrators, plus a wrapper the handler uses to return
 * the same list joined with user accounts.
 */
using Bratalor.Central.Cloud.Domain.Administrator.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using System.Collections.Generic;

namespace Bratalor.Central.Cloud.Domain.Administrator.Queries
{
    
    [Identifier("Administrators")]
    public class AdministratorGetAllQuery
    {
        /// <summary>
        /// Controls page size and continuation; the lookup by user id sets MaxItemCount to 1 here.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
        public bool? Archived { get; set; }
        public string Email { get; set; }
        public string UserId { get; set; }
        public IEnumerable<string> UserIds { get; set; }
        public string SearchText { get; set; }
        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }
    }

    /// <summary>
    /// If Query is left null, the handler replaces it with an empty AdministratorGetAllQuery before
    /// reading.
    /// </summary>
    public class AdministratorGetAllWithDetailsQuery
    {
        public AdministratorGetAllQuery Query { get; set; }
    }
}

/*
 * Optional filters for listing administrators: paging, archived state, email, one or more user
 * ids, search text and roles. The command handler's uniqueness check and the query handler's
 * lookup by user id both filter on UserId alone.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Administrator.Models;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    [Identifier("Administrators")]
    public class AdministratorGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public bool? Archived { get; set; }

        public string Email { get; set; }

        public string UserId { get; set; }
        public IEnumerable<string> UserIds { get; set; }
        public string SearchText { get; set; }

        public IEnumerable<AdministratorRoleEnum> Roles { get; set; }
    }
}

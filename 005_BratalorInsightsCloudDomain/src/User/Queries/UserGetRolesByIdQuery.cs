/*
 * Carries the id of the user whose roles are requested, tagged as a Users identifier.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.User.Queries
{
    public class UserGetRolesByIdQuery
    {
        [Identifier("Users")]
        public string Id { get; set; }
    }
}

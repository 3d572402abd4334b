/*
 * Looks up a single administrator by its Administrators Id.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Administrator.Queries
{
    public class AdministratorGetByIdQuery
    {
        [Identifier("Administrators")]
        public string Id { get; set; }
    }
}

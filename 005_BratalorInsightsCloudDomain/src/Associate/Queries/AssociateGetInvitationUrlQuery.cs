/*
 * Carries only the Id, tagged with the Associates identifier attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.Associate.Queries
{
    public class AssociateGetInvitationUrlQuery
    {
        [Identifier("Associates")]
        public string Id { get; set; }
    }
}

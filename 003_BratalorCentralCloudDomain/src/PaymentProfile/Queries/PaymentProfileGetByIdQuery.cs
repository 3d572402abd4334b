/*
 * Carries one payment profile id, tagged with the PaymentProfiles identifier attribute.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class PaymentProfileGetByIdQuery
    {
        [Identifier("PaymentProfiles")]
        public string Id { get; set; }
    }
}

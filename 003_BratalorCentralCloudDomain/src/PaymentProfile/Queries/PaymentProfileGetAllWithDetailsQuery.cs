/*
 * Holds a PaymentProfileGetAllQuery as its only member, reusing its paging and customer filter.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Queries
{
    using ZettaVision.CloudCore.Domain;

    public class PaymentProfileGetAllWithDetailsQuery
    {
        public PaymentProfileGetAllQuery Query { get; set; }
    }
}

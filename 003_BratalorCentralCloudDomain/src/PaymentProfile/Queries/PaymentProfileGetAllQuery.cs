/*
 * Parameters for listing payment profiles by page, with an optional customer id filter; paging is
 * switched on by default.
 */
namespace Bratalor.Central.Cloud.Domain.PaymentProfile.Queries
{
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    [Identifier("PaymentProfiles")]
    public class PaymentProfileGetAllQuery
    {
        public PaymentProfileGetAllQuery()
        {
            // A new query is paged unless the caller clears the flag.
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public bool Paged { get; set; }

        public string CustomerId { get; set; }
    }
}

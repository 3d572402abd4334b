/*
 * Pairs two distributor models, Distributor and OptionalDistributor. Neither carries a validation
 * attribute, so either may be null.
 */
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * BusinessProfileDetails (name: BusinessProfileDetails; is aggregate: False) */
    public partial class AccountBusinessProfileDetailsModel
    {
        public DistributorModel Distributor { get; set; }
    
        public DistributorModel OptionalDistributor { get; set; }
    }
}

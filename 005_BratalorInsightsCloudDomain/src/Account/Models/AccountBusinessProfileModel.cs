/*
 * Holds a business profile's name, email, phone, website, street address and distributor link. No
 * member is marked Required, so a profile with every field null still passes validation.
 */
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * BusinessProfile (name: BusinessProfile; is aggregate: False) */
    public partial class AccountBusinessProfileModel
    {
        public string Name { get; set; }
    
        public string Email { get; set; }
    
        public string Phone { get; set; }
    
        public string Website { get; set; }
    
        public StreetAddressModel Address { get; set; }
    
        public AccountBusinessProfileDistributorInfoModel DistributorInfo { get; set; }
    }
}

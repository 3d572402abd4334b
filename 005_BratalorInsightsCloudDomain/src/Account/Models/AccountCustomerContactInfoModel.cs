/*
 * Groups contact details: separate billing and shipping street addresses, plus phone, email, fax
 * and url.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CustomerContactInfo (name: CustomerContactInfo; is aggregate: False) */
    public partial class AccountCustomerContactInfoModel
    {
        public StreetAddressModel BillingAddress { get; set; }
    
        public StreetAddressModel ShippingAddress { get; set; }
    
        public string Phone { get; set; }
    
        /// <summary>
        /// Email is the only Required member, so a record with a null or blank email fails
        /// validation while every other field may be absent.
        /// </summary>
        [Required]
        public string Email { get; set; }
    
        public string Fax { get; set; }
    
        public string Url { get; set; }
    }
}

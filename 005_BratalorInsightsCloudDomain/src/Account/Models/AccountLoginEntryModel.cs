/*
 * Records one login: the user id plus optional device type and model, operating system, browser,
 * IP address and location strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * LoginEntry (name: LoginEntry; is aggregate: False) */
    public partial class AccountLoginEntryModel
    {
        [Required]
        public string UserId { get; set; }
    
        public string Type { get; set; }
    
        public string Model { get; set; }
    
        public string Os { get; set; }
    
        public string IpAddress { get; set; }
    
        public string Province { get; set; }
    
        public string Country { get; set; }
    
        public string City { get; set; }
    
        public string Browser { get; set; }
    
        /// <summary>
        /// Date is nullable, so an entry can exist without a timestamp. Only UserId is Required.
        /// </summary>
        public DateTime? Date { get; set; }
    }
}

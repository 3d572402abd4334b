/*
 * Client contact details where only Email is validated as required, so Phone and Address may be
 * null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientContactInfoModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Email { get; set; }

        public string Phone { get; set; }

        public StreetAddressModel Address { get; set; }
    }
}

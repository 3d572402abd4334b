/*
 * Pairs a service group with summaries of its services; Services stays null when the group lists
 * no service ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Service.Models;

namespace Bratalor.Lucid.Cloud.Domain.AccountServiceGroup.Models
{
    public class AccountServiceGroupWithDetailsModel
    {
        [Required]
        public AccountServiceGroupModel AccountServiceGroup { get; set; }

        public IEnumerable<ServiceSummaryModel> Services { get; set; }
    }
}

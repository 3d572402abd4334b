/*
 * Pairs an account food with its virtual item, matched by their shared Id, as built by the detail
 * queries.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Models
{
    public class AccountFoodWithDetailsModel
    {
        [Required]
        public AccountFoodModel AccountFood { get; set; }

        [Required]
        public VirtualItemModel VirtualItem { get; set; }
    }
}

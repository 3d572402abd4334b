using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountService.Models
{
    /// <summary>
    /// A representation of an AccountService with details for a client (read).
    /// </summary>
    public class AccountServiceWithDetailsModel
    {
#pragma warning disable 1591
        /// <summary>
        /// Both parts are Required; the list query drops any service whose catalogue item is not
        /// found rather than leave this empty.
        /// </summary>
        [Required]
        public AccountServiceModel AccountService { get; set; }

        [Required]
        public VirtualItemModel VirtualItem { get; set; }
#pragma warning restore 1591
    }
}

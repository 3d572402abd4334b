/*
 * Wraps an AccountGetAllEventsQuery, marked Required so that data-annotation validation rejects a
 * request without it.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Event.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetAllEventsWithDetailsQuery
    {
        [Required]
        public AccountGetAllEventsQuery Query { get; set; }
    }
}

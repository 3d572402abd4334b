/*
 * Creation request the add handler builds itself, carrying the new owner ICS file id and its
 * initial dirty flag.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Commands.Requests
{
    public class AccountCalendarAddForAggregateRequest : IAccountCalendarRequest, IAggregateRequest
    {
        [Required]
        public AccountCalendarCreateIcsFileRequest IcsFile { get; set; }
    }
}

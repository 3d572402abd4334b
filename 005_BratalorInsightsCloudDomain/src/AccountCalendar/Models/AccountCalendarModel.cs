/*
 * Account calendar returned by the command handlers, holding the id, ETag, aggregate info, the
 * owner ICS file and the per-associate files. The handlers return it only after the property
 * calculator has set its URLs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.Models
{
    public class AccountCalendarModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public AccountCalendarIcsFileModel IcsFile { get; set; }

        public IEnumerable<AccountCalendarAssociateIcsFileModel> AssociateIcsFiles { get; set; }
    }
}

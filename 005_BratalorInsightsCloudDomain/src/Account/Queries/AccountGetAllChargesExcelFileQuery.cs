/*
 * Request object holding one Id, which the Required data-annotation marks as mandatory for
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Charge.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetAllChargesExcelFileQuery
    {
        [Required]
        public string Id { get; set; }
    }
}

/*
 * Carries the ShowProfessionalProducts flag; as a bool it is never null, so the Required attribute
 * never rejects it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeShowProfessionalProductsRequest : IAccountRequest
    {
        [Required]
        public bool ShowProfessionalProducts { get; set; }
    }
}

/*
 * Request to add one food; FoodId is required, and bulk create fills it with the virtual item Id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests
{
    public class AccountFoodCreateRequest : IAccountFoodRequest, IAggregateRequest
    {
        [Required]
        public string FoodId { get; set; }
    }
}

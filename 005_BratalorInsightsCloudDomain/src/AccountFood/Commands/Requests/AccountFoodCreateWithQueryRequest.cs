/*
 * Request for bulk create; the required Query picks virtual items, and the handler demands that
 * its SpecialCollection be AllFoods.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Queries;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountFood.Commands.Requests
{
    public class AccountFoodCreateWithQueryRequest : IAccountFoodRequest, IAggregateRequest
    {
        [Required]
        public VirtualItemGetAllQuery Query { get; set; }
    }
}

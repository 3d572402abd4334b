/*
 * Filter for listing promotions by archived state, active state and name, with paging on by
 * default.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Promotion.Queries
{
    [Identifier("Promotions")]
    public class PromotionGetAllQuery
    {
        public PromotionGetAllQuery()
        {
            Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }
        public bool? Archived { get; set; }
        public bool? Active { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// When false, the handler walks every page itself and returns all matches in one result.
        /// </summary>
        public bool Paged { get; set; }
        
        public DateTime? UtcNow { get; set; }
    }
}

/*
 * Pak contents for a purchase option: a cart description, morning and evening product lists and
 * nutrients text, with no noon list.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    public class JalrezaPakDetails
    {
        public string? DescriptionForCart { get; set; }
        public List<JalrezaPakProduct>? Morning { get; set; }
        public List<JalrezaPakProduct>? Evening { get; set; }
        public string? Nutrients { get; set; }
    }
}

using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests
{
    /// <summary>
    /// JALREZA request for an XML Pak Options.
    /// </summary>
    public class DistributorJalrezaCreatePakOptionsRequest : IDistributorRequest
    {
        /// <summary>
        /// <see cref="DistributorProductIdWithDosageOptionModel"/> to add to the <see cref="DistributorJalrezaPakOptionListModel"/>.
        /// </summary>
        public IEnumerable<DistributorProductIdWithDosageOptionModel> Products { get; set; }

        /// <summary>
        /// The language- an ISO code.
        /// </summary>
        public string Language { get; set; }
    }
}

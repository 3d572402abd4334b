using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using ZettaVision.CloudCore.Domain.Requests;


namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    /// <summary>
    /// Change AutoSelectProducts request for a <see cref="MethylationProgramRunModel" />.
    /// </summary>
    public class MethylationProgramRunChangeAutoSelectProductsRequest : IMethylationProgramRunRequest
    {
        /// <summary>
        /// Gets or sets a value indicating whether ShoppingList needs to be Auto selected products calculated.
        /// </summary>
        [Required]
        public bool AutoSelectProducts { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.ChargifyLucidDistributor.Commands.Requests
{
    /// <summary>
    /// Change sets a new name and the archived flag; aliases are derived from the old name, not
    /// passed in.
    /// </summary>
    public class ChargifyLucidDistributorChangeRequest : IChargifyLucidDistributorRequest
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether archived.
        /// </summary>
        public bool Archived { get; set; }
    }
}

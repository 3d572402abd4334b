using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    /// <summary>
    /// Holds the distributor's image references; either one may be missing.
    /// </summary>
    public class DistributorImageModel
    {
        /// <summary>
        ///     Reference to the distributors master image
        /// </summary>
        public ImageReferenceModel? Master { get; set; }

        /// <summary>
        ///     Reference to the distributors html image, same as master but resized for html usage
        /// </summary>
        public ImageReferenceModel? Html { get; set; }
    }
}

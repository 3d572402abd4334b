/*
 * Input for MasterAndHtmlImageValueObject; either reference may be null and stays null there.
 */
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    public class MasterAndHtmlImageModel
    {
        public ImageReferenceModel Master { get; set; }

        public ImageReferenceModel Html { get; set; }
    }
}

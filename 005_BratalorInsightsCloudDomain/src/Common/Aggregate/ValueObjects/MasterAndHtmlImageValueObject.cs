using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.ValueObjects;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// The master image and its copy sized for HTML, as an aggregate keeps them.
    /// </summary>
    public class MasterAndHtmlImageValueObject
    {
        private MasterAndHtmlImageValueObject()
        {
        }

        public MasterAndHtmlImageValueObject(MasterAndHtmlImageModel model)
        {
            this.Master = model.Master == null ? null : new ImageReferenceValueObject(model.Master);
            this.Html = model.Html == null ? null : new ImageReferenceValueObject(model.Html);
        }

        public ImageReferenceValueObject Master { get; private set; }

        public ImageReferenceValueObject Html { get; private set; }
    }
}

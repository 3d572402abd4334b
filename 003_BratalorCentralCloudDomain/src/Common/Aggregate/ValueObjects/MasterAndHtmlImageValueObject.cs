/*
 * Wraps a MasterAndHtmlImageModel as a value object. The public constructor rejects a null model
 * and turns each image reference that is present into an ImageReferenceValueObject. Private
 * setters keep both images fixed after construction.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.ValueObjects;

namespace Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects
{
    /// <summary>
    /// A master image and its HTML rendition, kept on an aggregate.
    /// </summary>
    public class MasterAndHtmlImageValueObject
    {
        private MasterAndHtmlImageValueObject()
        {
        }

        public MasterAndHtmlImageValueObject(MasterAndHtmlImageModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Each side is converted on its own, so a missing Master or Html stays null instead of
            // failing.
            Master = model.Master == null ? null : new ImageReferenceValueObject(model.Master);
            Html = model.Html == null ? null : new ImageReferenceValueObject(model.Html);
        }

        public ImageReferenceValueObject Master { get; private set; }

        public ImageReferenceValueObject Html { get; private set; }
    }
}

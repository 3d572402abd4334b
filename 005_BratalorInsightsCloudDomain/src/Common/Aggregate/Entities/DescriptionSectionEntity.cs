using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Common.Aggregate.Entities
{
    /// <summary>
    /// One section of an item's description: a description section option id with its text.
    /// </summary>
    public class DescriptionSectionEntity
    {
        private DescriptionSectionEntity()
        {
        }

        public DescriptionSectionEntity(DescriptionSectionModel model)
        {
            this.Id = model.Id;
            this.Text = model.Text;
            this.UseBullets = model.UseBullets;
        }

        public string Id { get; private set; }

        public string Text { get; private set; }

        public bool UseBullets { get; private set; }
    }
}

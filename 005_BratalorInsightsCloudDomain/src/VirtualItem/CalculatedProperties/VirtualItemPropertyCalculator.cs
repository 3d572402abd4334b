/*
 * Fills in display names for a virtual item model's description sections and reorders them to
 * follow the option list. AddPropertiesAsync delegates to one private step, which fetches all
 * section options for the given language through the injected query handler. When options exist,
 * sections matching an option come first in option order and take the option's Name. Unmatched
 * sections follow in their existing order and use their Id as their name. When no options come
 * back, every section keeps its order and gets its Id as its name.
 */
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

using System.Threading;
using System.Threading.Tasks;

using System.Linq;

using System;
using System.Collections.Generic;

using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Queries;
using Bratalor.Insights.Cloud.Domain.VirtualItemDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.VirtualItem.CalculatedProperties
{
    public class VirtualItemPropertyCalculator
    {
        private readonly IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQuery;

        public VirtualItemPropertyCalculator(IVirtualItemDescriptionSectionOptionQueryHandler virtualItemDescriptionSectionOptionQuery)
        {
            this.virtualItemDescriptionSectionOptionQuery = virtualItemDescriptionSectionOptionQuery;
        }

        /// <summary>
        /// language may be null and is passed unchanged into the query.
        /// </summary>
        public async Task AddPropertiesAsync(VirtualItemModel model, string language = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            await AddAndOrderDescriptionSectionNamesAsync(model, language, cancellationToken).ConfigureAwait(false);
        }

        private async Task AddAndOrderDescriptionSectionNamesAsync(VirtualItemModel model, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Returns before querying when there are no sections, so the handler is not called in
            // that case.
            if (model.DescriptionSections is null || !model.DescriptionSections.Any())
            {
                return;
            }

            IEnumerable<VirtualItemDescriptionSectionOptionModel> virtualItemDescriptionSectionOptionModels = await virtualItemDescriptionSectionOptionQuery.HandleAsync(
                new VirtualItemDescriptionSectionOptionGetAllWithCacheQuery { Language = language }, cancellationToken).ConfigureAwait(false);

            if (virtualItemDescriptionSectionOptionModels is null || !virtualItemDescriptionSectionOptionModels.Any())
            {
                // Each section falls back to its Id as its display name.
                model.DescriptionSections = model.DescriptionSections.Select(s => new DescriptionSectionWithNameModel()
                {
                    Id = s.Id,
                    Name = s.Id,
                    Text = s.Text,
                    UseBullets = s.UseBullets
                });
                return;
            }

            // ToDictionary throws if the model holds two sections with the same Id.
            var descriptionSectionDictionary = model.DescriptionSections.ToDictionary(s => s.Id);
            var orderedDescriptionSections = new List<DescriptionSectionWithNameModel>();
            // Collects the Ids already placed in option order, so the second loop appends only the
            // rest.
            var additionalSectionIds = new HashSet<string>();
            // For example, options [b, a] with sections [a, c, b] give b and a from this loop, and
            // c is appended after them.
            foreach (VirtualItemDescriptionSectionOptionModel virtualItemDescriptionSectionOptionModel in virtualItemDescriptionSectionOptionModels)
            {
                if (descriptionSectionDictionary.ContainsKey(virtualItemDescriptionSectionOptionModel.Id))
                {
                    DescriptionSectionWithNameModel descriptionSection = descriptionSectionDictionary[virtualItemDescriptionSectionOptionModel.Id];
                    orderedDescriptionSections.Add(new DescriptionSectionWithNameModel()
                    {
                        Id = virtualItemDescriptionSectionOptionModel.Id,
                        Name = virtualItemDescriptionSectionOptionModel.Name,
                        Text = descriptionSection.Text,
                        UseBullets = descriptionSection.UseBullets
                    });
                    additionalSectionIds.Add(virtualItemDescriptionSectionOptionModel.Id);
                }
            }

            foreach (DescriptionSectionWithNameModel virtualItemDescriptionSectionWithNameModel in model.DescriptionSections)
            {
                if (!additionalSectionIds.Contains(virtualItemDescriptionSectionWithNameModel.Id))
                {
                    orderedDescriptionSections.Add(new DescriptionSectionWithNameModel()
                    {
                        Id = virtualItemDescriptionSectionWithNameModel.Id,
                        Name = virtualItemDescriptionSectionWithNameModel.Id,
                        Text = virtualItemDescriptionSectionWithNameModel.Text,
                        UseBullets = virtualItemDescriptionSectionWithNameModel.UseBullets
                    });
                }
            }

            model.DescriptionSections = orderedDescriptionSections;
        }
    }
}

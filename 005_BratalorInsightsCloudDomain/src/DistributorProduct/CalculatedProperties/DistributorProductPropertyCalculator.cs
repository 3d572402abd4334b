using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.DistributorProduct.CalculatedProperties
{
    /// <summary>
    /// Adds derived, per-language properties to a product read model before it is returned.
    /// </summary>
    public class DistributorProductPropertyCalculator
    {
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQuery;

        public DistributorProductPropertyCalculator(IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQuery)
        {
            this.distributorProductDescriptionSectionOptionQuery = distributorProductDescriptionSectionOptionQuery;
        }

        /// <summary>
        /// Names the description sections in the given language and puts them in option order:
        /// sections with an option first, in option order, then the rest in their own order, named by
        /// their id. The model is changed in place.
        /// </summary>
        public async Task AddPropertiesAsync(DistributorProductModel model, string language, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (model is null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (model.DescriptionSections is null || !model.DescriptionSections.Any())
            {
                return;
            }

            var options = await distributorProductDescriptionSectionOptionQuery.HandleAsync(
                new DistributorProductDescriptionSectionOptionGetAllWithCacheQuery { Language = language }, cancellationToken).ConfigureAwait(false);

            var sections = model.DescriptionSections.ToDictionary(s => s.Id);
            var ordered = new List<DescriptionSectionWithNameModel>();
            foreach (var option in options ?? Enumerable.Empty<DistributorProductDescriptionSectionOption.Models.DistributorProductDescriptionSectionOptionModel>())
            {
                if (sections.TryGetValue(option.Id, out var section))
                {
                    ordered.Add(new DescriptionSectionWithNameModel { Id = option.Id, Name = option.Name, Text = section.Text, UseBullets = section.UseBullets });
                }
            }

            var placed = ordered.Select(s => s.Id).ToHashSet();
            ordered.AddRange(model.DescriptionSections.Where(s => !placed.Contains(s.Id))
                .Select(s => new DescriptionSectionWithNameModel { Id = s.Id, Name = s.Id, Text = s.Text, UseBullets = s.UseBullets }));

            model.DescriptionSections = ordered;
        }
    }
}

/*
 * Names and orders a distributor's description sections for a given language. AddPropertiesAsync
 * hands off to a private step that loads every section option for the language through the
 * injected query handler. It then rebuilds the model's DescriptionSections. Sections that match an
 * option come first, in the options' order and with the option's name. The remaining sections
 * follow in their own order, with their ID as the name. When no options come back, the order is
 * kept and each name is the ID.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductDescriptionSectionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.Distributor.CalculatedProperties
{
    public class DistributorPropertyCalculator
    {
        private readonly IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQuery;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributorPropertyCalculator"/> class.
        /// </summary>
        /// <param name="distributorProductDescriptionSectionOptionQuery">The distributor product description section option query.</param>
        public DistributorPropertyCalculator(IDistributorProductDescriptionSectionOptionQueryHandler distributorProductDescriptionSectionOptionQuery)
        {
            this.distributorProductDescriptionSectionOptionQuery = distributorProductDescriptionSectionOptionQuery;
        }

        /// <summary>
        /// Add calculated properties to the distributor.
        /// </summary>
        /// <param name="model">Distributor to add to.</param>
        /// <param name="language">The language.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        /// <returns>Task.</returns>
        /// <exception cref="ArgumentNullException">model</exception>
        public async Task AddPropertiesAsync(DistributorModel model, string language, CancellationToken cancellationToken = default)
        {
            await AddAndOrderDescriptionSectionNamesAsync(model, language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Add and order description section's name of Distributor.
        /// </summary>
        /// <param name="model">Model of Distributor.</param>
        /// <param name="language">Language of description.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task.</returns>
        /// <exception cref="ArgumentNullException">model</exception>
        private async Task AddAndOrderDescriptionSectionNamesAsync(DistributorModel model, string language, CancellationToken cancellationToken = default)
        {
            // The null check is made here rather than in AddPropertiesAsync, which passes the
            // model through without checking it.
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Null or empty sections are left as they are, and no query is made.
            if (model.DescriptionSections == null || !model.DescriptionSections.Any())
            {
                return;
            }

            var options = await distributorProductDescriptionSectionOptionQuery.HandleAsync(new DistributorProductDescriptionSectionOptionGetAllWithCacheQuery
            {
                Language = language,
            }, cancellationToken).ConfigureAwait(false);

            // Without options there is nothing to name or order by, so each section's ID doubles
            // as its name.
            if (options == null || !options.Any())
            {
                model.DescriptionSections = model.DescriptionSections.Select(s => new DistributorDescriptionSectionWithNameModel
                {
                    Id = s.Id,
                    Name = s.Id,
                });
                return;
            }

            // Indexes the sections by Id for the membership test below; a duplicate or null
            // section Id makes ToDictionary throw.
            var dict = model.DescriptionSections.ToDictionary(s => s.Id);
            var ordered = new System.Collections.Generic.List<DistributorDescriptionSectionWithNameModel>();
            // Records which section Ids were already placed, so the second pass appends only the
            // leftovers.
            var hashSet = new System.Collections.Generic.HashSet<string>();
            // Example: sections [b, x] and options [a, b, c] give [b with its option name, then x
            // named "x"]. Options a and c have no matching section and are dropped.
            foreach (DistributorProductDescriptionSectionOptionModel option in options)
            {
                if (dict.ContainsKey(option.Id))
                {
                    ordered.Add(new DistributorDescriptionSectionWithNameModel
                    {
                        Id = option.Id,
                        Name = option.Name
                    });
                    hashSet.Add(option.Id);
                }
            }

            foreach (DistributorDescriptionSectionWithNameModel section in model.DescriptionSections)
            {
                if (!hashSet.Contains(section.Id))
                {
                    ordered.Add(new DistributorDescriptionSectionWithNameModel
                    {
                        Id = section.Id,
                        Name = section.Id
                    });
                }
            }

            // Replaces the sequence on the model, so callers see the new order and names.
            model.DescriptionSections = ordered;
        }
    }
}

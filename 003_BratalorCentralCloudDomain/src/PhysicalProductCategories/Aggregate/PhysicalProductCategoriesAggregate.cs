/*
 * Holds the whole set of physical product categories as one aggregate, along with a counter for
 * the next numeric category id. The Categories setter rejects duplicate ids and names that match
 * without regard to case. Apply fills in ids for new categories, replaces the list, and then
 * raises the counter. Ids are numeric strings, parsed with int.Parse when the next id is worked
 * out.
 */
namespace Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Aggregate.Entities;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands;
    using Bratalor.Central.Cloud.Domain.PhysicalProductCategories.Commands.Requests;
    using ZettaVision.CloudCore.Domain;

    public class PhysicalProductCategoriesAggregate : IAggregate
    {
        /// <summary>
        /// The counter starts at 1, so the first category ever added gets id "1".
        /// </summary>
        private PhysicalProductCategoriesAggregate()
        {
            this.NextCategoryId = 1;
        }

        [Identifier("PhysicalProductCategories")]
        public string Id { get; private set; }

        private IEnumerable<PhysicalProductCategoryEntity> categories;

        public IEnumerable<PhysicalProductCategoryEntity> Categories
        {
            get => this.categories;
            set
            {
                if (value != null && value.Any())
                {
                    // Example: ids "1", "2", "2" give a count of 3 but only 2 distinct values, so
                    // the setter throws.
                    if (value.Count() != value.Select(c => c.Id).Distinct().Count())
                    {
                        throw new InvalidOperationException("Physical Product Category Ids must be unique.");
                    }

                    // Names are compared after ToLowerInvariant, so "Tools" and "tools" collide.
                    // Names are never null here because the entity setter requires them.
                    if (value.Count() != value.Select(c => c.Name.ToLowerInvariant()).Distinct().Count())
                    {
                        throw new InvalidOperationException("Physical Product Category Names must be unique.");
                    }
                }

                this.categories = value;
            }
        }

        public int NextCategoryId { get; set; }

        /// <summary>
        /// Categories is still null here, so SetNextCategoryId returns at once and the counter
        /// stays at 1.
        /// </summary>
        public PhysicalProductCategoriesAggregate(PhysicalProductCategoriesIdentifier identifier, PhysicalProductCategoriesCreateRequest request)
        {
            this.Id = identifier.Id;
            this.NextCategoryId = 1;
            this.SetNextCategoryId();
        }

        /// <summary>
        /// Only raises NextCategoryId, never lowers it, so ids of deleted categories are not handed
        /// out again. Example: ids "2" and "7" give 8; if the counter is already 10 it stays 10.
        /// </summary>
        private void SetNextCategoryId()
        {
            if (this.Categories == null || !this.Categories.Any())
            {
                return;
            }

            int maxId = 0;
            foreach (var category in this.Categories)
            {
                if (category.Id != null)
                {
                    // A non-numeric id makes int.Parse throw a FormatException.
                    int id = int.Parse(category.Id);
                    maxId = Math.Max(maxId, id);
                }
            }

            int nextId = maxId + 1;

            if (nextId > this.NextCategoryId)
            {
                this.NextCategoryId = nextId;
            }
        }

        /// <summary>
        /// AddCategoryIds must run first: it writes ids into the request items, and without them
        /// the entity's Id validator would throw. An empty or null list clears all categories. The
        /// Select is deferred, so the setter's checks and later reads enumerate it again.
        /// </summary>
        public void Apply(PhysicalProductCategoriesChangeRequest request)
        {
            this.AddCategoryIds(request.Categories);
            this.Categories = request.Categories == null || !request.Categories.Any() ? null : request.Categories.Select(c => new PhysicalProductCategoryEntity(new Models.PhysicalProductCategoryModel
            {
                Id = c.Id,
                Name = c.Name
            }));
            this.SetNextCategoryId();
        }

        /// <summary>
        /// Gives each request item with a null Id the next free number, in list order, starting
        /// above the largest explicit id and at least at NextCategoryId. Example: counter 5 and ids
        /// "2", null, "9", null give "10" and "11"; SetNextCategoryId then moves the counter to 12.
        /// </summary>
        private void AddCategoryIds(IEnumerable<PhysicalProductCategoryCreateRequest> categories)
        {
            if (categories == null || !categories.Any())
            {
                return;
            }

            int maxId = 0;
            foreach (var category in categories)
            {
                if (category.Id != null)
                {
                    int id = int.Parse(category.Id);
                    maxId = Math.Max(maxId, id);
                }
            }

            int nextId = maxId + 1;

            // Keeps numbers below the counter from being reused when the highest existing category
            // was removed earlier.
            if (nextId < this.NextCategoryId)
            {
                nextId = this.NextCategoryId;
            }

            foreach (var category in categories)
            {
                if (category.Id == null)
                {
                    category.Id = nextId.ToString();
                    nextId++;
                }
            }
        }
    }
}

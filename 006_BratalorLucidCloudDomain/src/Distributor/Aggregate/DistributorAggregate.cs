/*
 * Holds one distributor's state and applies create and change requests to it. The public
 * constructor builds the aggregate from a create request, and each Apply overload checks a request
 * against the current state before changing anything. Regions and categories are lists owned by
 * the aggregate. New ones get ids from GetNextId, and every replacement list goes through the
 * property setters, which require unique ids and names that are unique ignoring case. After each
 * region or category change the list is re-sorted by name, and DefaultRegionId tracks which
 * region, if any, is the default. The Apply methods never leave Archived and Published both true.
 */
using System.Linq;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using System;
using Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate.Entities;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Lucid.Cloud.Domain.Distributor.Commands;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Aggregate
{
    public class DistributorAggregate : IAggregate
    {
        /// <summary>
        /// Only code inside the class can call this constructor; it leaves every other property at
        /// its default.
        /// </summary>
        private DistributorAggregate()
        {
            this.Archived = false;
            this.Published = false;
        }

        #region Properties

        private string id;
        [Identifier("Distributors")]
        public string Id
        {
            get => this.id;
            private set
            {
                // Every assignment runs through RequiredStringValidator, including the one made in
                // the public constructor.
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        private string name;
        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }

        private string abbreviation;
        public string Abbreviation
        {
            get => this.abbreviation;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Abbreviation));
                this.abbreviation = value;
            }
        }

        /// <summary>
        /// Set only by the region Apply overloads. It is null until a region is made default, and
        /// null again after the default is cleared.
        /// </summary>
        public string DefaultRegionId { get; private set; }

        private IEnumerable<DistributorRegionEntity> regions;
        public IEnumerable<DistributorRegionEntity> Regions
        {
            get => this.regions;
            private set
            {
                // Null and empty both store null, so readers must test Regions for null rather
                // than for emptiness.
                if (value == null || !value.Any())
                {
                    this.regions = null;
                    return;
                }

                // Duplicates are found by comparing the distinct count to the total count. For
                // example, ids 1, 2, 2 give 2 distinct out of 3, so the setter throws.
                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Region Ids must be unique");     
                }

                // Names are compared after ToLowerInvariant, so "North" and "north" clash even
                // when their ids differ.
                if (value.Select(r => r.Name.ToLowerInvariant()).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Region Names must be unique");
                }


                this.regions = value;
            }
        }

        private IEnumerable<DistributorCategoryEntity> categories;
        public IEnumerable<DistributorCategoryEntity> Categories
        {
            get => this.categories;
            set
            {
                // Same rules as Regions: null or empty stores null, ids must be unique, and names
                // must be unique ignoring case.
                if (value == null || !value.Any())
                {
                    this.categories = null;
                    return;
                }

                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Category Ids must be unique");
                }

                if (value.Select(r => r.Name.ToLowerInvariant()).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Category Names must be unique");
                }

                this.categories = value;
            }
        }
              
        private IEnumerable<string> descriptionSectionOptionIds;
        public IEnumerable<string> DescriptionSectionOptionIds
        {
            get => this.descriptionSectionOptionIds;
            private set
            {
                if (value == null || !value.Any())
                {
                    this.descriptionSectionOptionIds = null;
                    return;
                }

                // Option ids are compared exactly, without case folding, unlike region and
                // category names.
                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Description Section Option Ids must be unique");
                }

                this.descriptionSectionOptionIds = value;
            }
        }

        public bool Archived { get; private set; }
         public bool Published { get; private set; }

        #endregion

        #region Methods

        public DistributorAggregate(DistributorIdentifier identifier, Commands.Requests.DistributorCreateRequest request)
        {
            // Id comes from the identifier and the rest from the request. Each validated setter
            // throws if its value fails the check.
            this.Id = identifier.Id;

            this.Name = request.Name;
            this.Abbreviation = request.Abbreviation;
            this.DescriptionSectionOptionIds = request.DescriptionSectionOptionIds;
            this.Archived = false;
            this.Published = false;
        }

        public void Apply(Commands.Requests.DistributorChangeRequest request)
        {
            // The check runs before any field changes, so a rejected request leaves the aggregate
            // as it was. Published is not changed here; only the published-request overload sets
            // it.
            if (this.Published && request.Archived)
            {
                throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            }

            this.Name = request.Name;
            this.Abbreviation = request.Abbreviation;           
            this.DescriptionSectionOptionIds = request.DescriptionSectionOptionIds;
            this.Archived = request.Archived;
        }

        public void Apply(Commands.Requests.DistributorChangePublishedRequest request)
        {
            // This mirrors the check in the change-request overload. Together the two keep
            // Archived and Published from both being true.
            if (this.Archived && request.Published)
            {
                throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            }

            this.Published = request.Published;
        }

        public void Apply(Commands.Requests.DistributorCreateRegionRequest request)
        {
            // The code works on a copy so the Regions setter validates the whole new list. If the
            // setter throws, the stored list stays as it was.
            var regions = this.Regions == null ? new List<DistributorRegionEntity>() : new List<DistributorRegionEntity>(this.Regions);

            // Ids are numeric strings. With existing ids "1" and "3", the new region gets "4".
            var regionId = this.GetNextId(regions.Select(r => r.Id));

            regions.Add(new DistributorRegionEntity(regionId, request));

            this.Regions = regions;
            this.SortRegions();

            // Only a true flag moves the default; a non-default region leaves DefaultRegionId as
            // it was. This runs after validation, so a rejected region never becomes the default.
            if (request.IsDefault)
            {
                this.DefaultRegionId = regionId;
            }
        }

        public void Apply(Commands.Requests.DistributorChangeRegionRequest request)
        {
            var region = this.GetRegion(request.RegionId);

            // The check runs before the entity is touched.
            if (request.Request.IsDefault && request.Request.Archived)
            {
                throw new InvalidOperationException("The default region cannot be archived.");
            }   

            // The entity is changed in place inside the stored list. SortRegions then assigns the
            // sorted list back through the setter, which reruns the id and name checks.
            region.Apply(request.Request);
            this.SortRegions();

            if (request.Request.IsDefault)
            {
                this.DefaultRegionId = region.Id;
                return;
            }

            // A request with IsDefault false on the current default region clears the default,
            // leaving the distributor with no default region.
            if (this.DefaultRegionId == region.Id)
            {
                this.DefaultRegionId = null;
            }
        }
       

        public void Apply(Commands.Requests.DistributorCreateCategoryRequest request)
        {
            var categories = this.Categories == null ? new List<DistributorCategoryEntity>() : new List<DistributorCategoryEntity>(this.Categories);

            var categoryId = this.GetNextId(categories.Select(r => r.Id));

            categories.Add(new DistributorCategoryEntity(categoryId, request));

            this.Categories = categories;
            this.SortCategories();
        }

        public void Apply(Commands.Requests.DistributorChangeCategoryRequest request)
        {
            this.GetCategory(request.CategoryId).Apply(request.Request);
            this.SortCategories();
        }

        /// <summary>
        /// Parses every id as an int and returns the maximum plus one as a string; a null or empty
        /// sequence gives "1". A non-numeric id makes int.Parse throw FormatException.
        /// </summary>
        private string GetNextId(IEnumerable<string> ids)
        {
            if (ids == null || !ids.Any())
            {
                return "1";
            }
            var maxId = this.GetMaxInt(ids.Select(int.Parse));
            if (maxId == null)
            {
                return "1";
            }

            return (maxId + 1).ToString();
        }

        private int? GetMaxInt(IEnumerable<int> integers)
        {
            // Returns null for a null or empty sequence instead of calling Max, which throws on an
            // empty sequence.
            return integers == null || !integers.Any() ? null as int? : integers.Max();
        }

        /// <summary>
        /// A missing list and an unknown id both raise the same ObjectNotFoundException. Ids are
        /// unique because the setter enforces it and entity ids never change after construction, so
        /// SingleOrDefault finds at most one match.
        /// </summary>
        private DistributorRegionEntity GetRegion(string regionId)
        {
            if (this.Regions == null)
            {
                throw new ObjectNotFoundException("RegionId (" + regionId + ") not found");
            }

            var region = this.Regions.SingleOrDefault(r => r.Id == regionId);
            if (region == null)
            {
                throw new ObjectNotFoundException("RegionId (" + regionId + ") not found");
            }
            return region;
        }

        private void SortCategories()
        {
            if (this.Categories != null && this.Categories.Any())
            {
                // OrderBy uses the default string comparer, which is culture-sensitive. ToList
                // fixes the order, and assigning it back reruns the setter's uniqueness checks.
                this.Categories = this.Categories.OrderBy(c => c.Name).ToList();
            }
        }

        private void SortRegions()
        {
            if (this.Regions != null && this.Regions.Any())
            {
                // Regions use the same ordering as categories, so both lists stay sorted by Name
                // after each change.
                this.Regions = this.Regions.OrderBy(r => r.Name).ToList();
            }
        }

        /// <summary>
        /// Uses the same lookup rules as GetRegion, applied to categories.
        /// </summary>
        private DistributorCategoryEntity GetCategory(string categoryId)
        {
            if (this.Categories == null)
            {
                throw new ObjectNotFoundException("CategoryId (" + categoryId + ") not found");
            }

            var category = this.Categories.SingleOrDefault(c => c.Id == categoryId);
            if (category == null)
            {
                throw new ObjectNotFoundException("CategoryId (" + categoryId + ") not found");
            }
            return category;
        }
        #endregion 
    }
}

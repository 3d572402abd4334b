/*
 * Models a distributor as an aggregate that owns validated identity fields, publication flags and
 * four child collections: regions, categories, ranks and description sections. Each `Apply`
 * overload takes one command request and changes state in place. Collection changes copy the
 * current sequence into a new list, add or modify an entity, then assign the result back through a
 * validating setter and re-sort it. Empty collections are stored as null, so readers must
 * null-check. Region changes also keep `DefaultRegionId` pointing at a region when one is
 * available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Distributor.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands;
using Bratalor.Insights.Cloud.Domain.Distributor.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Aggregate
{
    public class DistributorAggregate : IAggregate
    {
        private string id;
        private string name;
        private IEnumerable<DistributorRegionEntity> regions;
        private IEnumerable<DistributorCategoryEntity> categories;
        private IEnumerable<DistributorRankEntity> ranks;
        private IEnumerable<DistributorDescriptionSectionEntity> descriptionSections;

        [Identifier("Distributors")]
        public string Id
        {
            get { return id; }
            private set
            {
                // Validation runs before the assignment, so a rejected value leaves the previous
                // id in place.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string Name
        {
            get { return name; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        public string Abbreviation { get; private set; }

        public string LegacyId { get; private set; }

        /// <summary>
        /// Holds the Id of a region in `Regions`, or null. It is written only by the region `Apply`
        /// methods and `SetDefaultRegionIdIfNeeded`.
        /// </summary>
        public string DefaultRegionId { get; private set; }

        public IEnumerable<DistributorRegionEntity> Regions
        {
            get { return regions; }
            private set
            {
                // Null and empty input are both normalised to null, so no getter here ever returns
                // an empty sequence.
                if (value == null || !value.Any())
                {
                    regions = null;
                    return;
                }

                // Each location is keyed as Country-Province across all regions, not just within
                // one. For example, a second location with Country "CA" and Province "ON" anywhere
                // in the list repeats key "CA-ON" and throws.
                var hashSet = new HashSet<string>();
                foreach (var region in value)
                {
                    foreach (var location in region.Locations)
                    {
                        var key = $"{location.Country}-{location.Province}";
                        if (hashSet.Contains(key))
                        {
                            throw new ObjectAlreadyExistsException($"Location {location.Country}-{location.Province} cannot be duplicated in Distributor {this.Id}");
                        }

                        hashSet.Add(key);
                    }
                }

                // Uniqueness is tested by comparing the distinct count with the total count. Ids
                // "1","2","2" give 2 against 3, so the setter throws.
                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Region Ids must be unique");
                }

                // Names are lowered with the invariant culture first, so "North" and "north" count
                // as the same name.
                if (value.Select(r => r.Name.ToLowerInvariant()).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Region Names must be unique");
                }

                regions = value;
            }
        }

        public IEnumerable<DistributorCategoryEntity> Categories
        {
            get { return categories; }
            set
            {
                if (value == null || !value.Any())
                {
                    categories = null;
                    return;
                }

                // Same Id and case-insensitive Name rules as regions, without the location check.
                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Category Ids must be unique");
                }

                if (value.Select(r => r.Name.ToLowerInvariant()).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Category Names must be unique");
                }

                categories = value;
            }
        }

        public IEnumerable<DistributorRankEntity> Ranks
        {
            get { return ranks; }
            private set
            {
                if (value == null || !value.Any())
                {
                    ranks = null;
                    return;
                }

                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Rank Ids must be unique");
                }

                if (value.Select(r => r.Name.ToLowerInvariant()).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Rank Names must be unique");
                }

                // Besides Ids and Names, Orders must be distinct. `SortRanks` orders by this
                // value, so equal orders would give no defined sequence between those ranks.
                if (value.Select(r => r.Order).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Rank Orders must be unique");
                }

                ranks = value;
            }
        }

        public IEnumerable<DistributorDescriptionSectionEntity> DescriptionSections
        {
            get { return descriptionSections; }
            private set
            {
                if (value == null || !value.Any())
                {
                    descriptionSections = null;
                    return;
                }

                // Only Ids are checked here, since a section entity is built from an id alone in
                // `Apply(DistributorChangeDecriptionSectionsRequest)`.
                if (value.Select(r => r.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Description Section Ids must be unique");
                }

                descriptionSections = value;
            }
        }

        public bool Archived { get; private set; }
        public bool Published { get; private set; }
        public DistributorPurchaseUrlOptionsValueObject PurchaseUrlOptions { get; private set; }

        /// <summary>
        /// Sets only the flags. Id and Name are left null without passing through their validating
        /// setters.
        /// </summary>
        private DistributorAggregate()
        {
            this.Archived = false;
            this.Published = false;
        }

        /// <summary>
        /// Id and Name go through their validating setters. All collections and `DefaultRegionId`
        /// start as null.
        /// </summary>
        public DistributorAggregate(DistributorIdentifier identifier, DistributorCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            Abbreviation = request.Abbreviation;

            Archived = false;
            Published = false;
        }

        public DistributorAggregate(DistributorIdentifier identifier, DistributorImportRequest request)
        {
            Id = identifier.Id;
            // `LegacyId` has no validating setter, so the import path checks it here before any
            // field is assigned.
            RequiredStringValidator.Validate(request.LegacyId, nameof(request.LegacyId));

            Name = request.Name;
            Abbreviation = request.Abbreviation;
            LegacyId = request.LegacyId;

            Archived = false;
            Published = false;
        }

        public void Apply(DistributorChangeRequest request)
        {
            // Compares the current Published state with the requested Archived value. Together
            // with the check in the publish request, this keeps the two flags from both becoming
            // true.
            if (Published && request.Archived)
            {
                throw new InvalidOperationException("Cannot set Archived to true if Published is true.");
            }

            Name = request.Name;
            Abbreviation = request.Abbreviation;
            Archived = request.Archived;
        }

        public void Apply(DistributorChangeLegacyIdRequest request)
        {
            LegacyId = request.LegacyId;
        }

        public void Apply(DistributorChangePurchaseUrlOptionsRequest request)
        {
            // A null option set in the request clears the value object rather than throwing.
            PurchaseUrlOptions = request.PurchaseUrlOptions == null ? null : new DistributorPurchaseUrlOptionsValueObject(request.PurchaseUrlOptions);
        }

        public void Apply(DistributorChangePublishedRequest request)
        {
            if (Archived && request.Published)
            {
                throw new InvalidOperationException("Cannot set Published to true if Archived is true.");
            }

            Published = request.Published;
        }

        #region rank
        public void Apply(DistributorCreateRankRequest request)
        {
            // Working on a copy means the `Ranks` setter validates the complete new set. If it
            // throws, the stored ranks are unchanged.
            var ranksList = this.Ranks == null ? new List<DistributorRankEntity>() : new List<DistributorRankEntity>(this.Ranks);
            var id = this.GetNextId(ranksList.Select(r => r.Id));

            int order;
            if (!request.Order.HasValue)
            {
                // Without an explicit order, the rank goes after the highest existing one. Orders
                // 1, 2, 5 give 6; no ranks give 1.
                var lastOrder = this.GetMaxInt(ranksList.Select(r => r.Order));
                order = lastOrder == null ? 1 : lastOrder.Value + 1;
            }
            else
            {
                // An explicit order that already exists makes the `Ranks` assignment below throw
                // "Rank Orders must be unique".
                order = request.Order.Value;
            }

            ranksList.Add(new DistributorRankEntity(new DistributorAddRankForRankEntityRequest()
            {
                Id = id,
                Name = request.Name,
                Order = order
            }));

            Ranks = ranksList;
            this.SortRanks();
        }

        /// <summary>
        /// Renumbers ranks from 1. Requested ids come first, in request order, and any unlisted
        /// ranks follow in their current order. For example, A(1), B(2), C(3) with RankIds [C, A]
        /// become C=1, A=2, B=3.
        /// </summary>
        public void Apply(DistributorChangeOrderRanksRequest request)
        {
            if (request.RankIds == null || !request.RankIds.Any())
            {
                throw new ArgumentException("Must have at least one RankId");
            }

            if (request.RankIds.Select(r => r).Distinct().Count() != request.RankIds.Count())
            {
                throw new ArgumentException("Rank Ids must be unique");
            }

            foreach (var rankId in request.RankIds)
            {
                // Every id is resolved before any order changes, so an unknown id throws
                // `ObjectNotFoundException` and leaves all orders untouched.
                this.GetRank(rankId); // Validates that the Rank id exists
            }

            if (this.Ranks == null || !this.Ranks.Any())
            {
                return;
            }

            var rankIdHashSet = new HashSet<string>(request.RankIds);
            // Taken from `Ranks` before renumbering. `Ranks` is kept sorted by Order after each
            // change, so the unlisted ranks keep their relative order.
            var remainingRanks = this.Ranks.Where(r => rankIdHashSet.Contains(r.Id) == false).ToList();

            var order = 1;
            foreach (var rankId in request.RankIds)
            {
                var rank = this.GetRank(rankId);
                // Ranks are mutated in place. Orders run 1..n without gaps across requested and
                // remaining ranks, so they stay distinct.
                rank.Apply(new DistributorRankChangeOrderRequest() { Order = order });
                order++;
            }

            if (remainingRanks.Any())
            {
                foreach (var rank in remainingRanks)
                {
                    rank.Apply(new DistributorRankChangeOrderRequest() { Order = order });
                    order++;
                }
            }

            // Re-sorting assigns through the setter, so the uniqueness checks run again on the
            // renumbered ranks.
            this.SortRanks();
        }

        public void Apply(DistributorChangeRankRequest request)
        {
            // The rank changes in place. `SortRanks` then re-runs the setter checks and restores
            // Order sequence.
            this.GetRank(request.RankId).Apply(request.Request);
            this.SortRanks();
        }

        public void Apply(DistributorChangeDecriptionSectionsRequest request)
        {
            // A null id list yields null and an empty list is stored as null by the setter.
            // Duplicate ids throw.
            this.DescriptionSections = request.DescriptionSectionIds?.Select(descriptionSectionId => new DistributorDescriptionSectionEntity(descriptionSectionId)).ToList();
        }

        public void Apply(DistributorRemoveImageRankRequest request)
        {
            this.GetRank(request.RankId).Apply(new DistributorRankRemoveImageRequest());
        }

        public void Apply(DistributorChangeImageRankRequest request)
        {
            this.GetRank(request.RankId).Apply(request.Request);
        }
        #endregion

        #region region
        /// <summary>
        /// Same copy, add, validate, sort sequence as ranks, with the new region's Id taken from
        /// `GetNextId`.
        /// </summary>
        public void Apply(DistributorCreateRegionRequest request)
        {
            var regionsList = this.Regions == null ? new List<DistributorRegionEntity>() : new List<DistributorRegionEntity>(this.Regions);
            var id = this.GetNextId(regionsList.Select(r => r.Id));

            regionsList.Add(new DistributorRegionEntity(id, request));

            // The setter rejects duplicate Country-Province locations, Ids or names before the
            // list replaces the stored regions.
            Regions = regionsList;

            this.SortRegions();

            // A new default replaces any existing `DefaultRegionId` without further checks.
            if (request.IsDefault)
            {
                this.DefaultRegionId = id;
            }

            // If no default was set before, the first non-archived region in name order becomes
            // the default, even when this request did not ask for it.
            this.SetDefaultRegionIdIfNeeded();
        }

        /// <summary>
        /// Mirrors the create path, building the region from an import request.
        /// </summary>
        public void Apply(DistributorImportRegionRequest request)
        {
            var regionsList = this.Regions == null ? new List<DistributorRegionEntity>() : new List<DistributorRegionEntity>(this.Regions);
            var id = this.GetNextId(regionsList.Select(r => r.Id));

            regionsList.Add(new DistributorRegionEntity(id, request));

            Regions = regionsList;

            this.SortRegions();

            if (request.IsDefault)
            {
                this.DefaultRegionId = id;
            }

            this.SetDefaultRegionIdIfNeeded();
        }

        public void Apply(DistributorChangeRegionRequest request)
        {
            var region = this.GetRegion(request.RegionId);

            // Only the requested flags are checked, so a request that is both default and archived
            // is rejected before the region is modified.
            if (request.Request.IsDefault && request.Request.Archived)
            {
                throw new InvalidOperationException("The default region cannot be archived.");
            }

            // The region is updated and re-sorted first, so a default reassignment below sees the
            // new state and name order.
            region.Apply(request.Request);
            this.SortRegions();

            if (request.Request.IsDefault)
            {
                this.DefaultRegionId = region.Id;
            }
            else if (this.DefaultRegionId == region.Id)
            {
                // Clearing the default and then calling the helper picks the first non-archived
                // region by name. That can be this same region.
                this.DefaultRegionId = null;
                this.SetDefaultRegionIdIfNeeded();
            }
        }
        #endregion

        #region category
        /// <summary>
        /// Categories follow the same copy, add, validate, sort sequence, sorted by Name.
        /// </summary>
        public void Apply(DistributorCreateCategoryRequest request)
        {
            var categoriesList = this.Categories == null ? new List<DistributorCategoryEntity>() : new List<DistributorCategoryEntity>(this.Categories);
            var id = this.GetNextId(categoriesList.Select(r => r.Id));

            categoriesList.Add(new DistributorCategoryEntity(id, request));

            Categories = categoriesList;
            this.SortCategories();
        }

        public void Apply(DistributorChangeCategoryRequest request)
        {
            this.GetCategory(request.CategoryId).Apply(request.Request);
            this.SortCategories();
        }
        #endregion

        #region private functions
        /// <summary>
        /// Does nothing while a default exists. Otherwise it picks the first non-archived region in
        /// current list order, which is name order after `SortRegions`. If there is none, the
        /// default stays null.
        /// </summary>
        private void SetDefaultRegionIdIfNeeded()
        {
            if (DefaultRegionId != null)
            {
                return;
            }

            var firstRegion = Regions?.Where(r => !r.Archived)?.ToList();
            if (firstRegion != null && firstRegion.Any())
            {
                this.DefaultRegionId = firstRegion.First().Id;
            }
        }

        /// <summary>
        /// Ids are compared as integers, not strings. "1","3","10" give 11, where a string maximum
        /// would pick "3". Any id that is not an integer makes `int.Parse` throw `FormatException`.
        /// </summary>
        private string GetNextId(IEnumerable<string> ids)
        {
            if (ids == null || !ids.Any())
            {
                return "1";
            }

            var maxInt = this.GetMaxInt(ids.Select(int.Parse));

            // `maxInt` is null only for an empty sequence, which returned earlier. The "1"
            // fallback covers that case.
            return (maxInt + 1)?.ToString() ?? "1";
        }

        /// <summary>
        /// Returns null for an empty or null sequence instead of letting `Max` throw on empty
        /// input.
        /// </summary>
        private int? GetMaxInt(IEnumerable<int> integers)
        {
            if (integers == null || !integers.Any())
            {
                return null;
            }

            return integers.Max();
        }

        private DistributorRegionEntity GetRegion(string regionId)
        {
            if (this.Regions == null)
            {
                throw new ObjectNotFoundException($"RegionId ({regionId}) not found");
            }

            // `SingleOrDefault` would throw on duplicate Ids. The `Regions` setter prevents
            // duplicates, so this returns one match or null.
            var region = this.Regions.SingleOrDefault(r => r.Id == regionId);
            if (region == null)
            {
                throw new ObjectNotFoundException($"RegionId ({regionId}) not found");
            }

            return region;
        }

        /// <summary>
        /// Resolves a rank or throws `ObjectNotFoundException`. The ordering and change methods
        /// above rely on this for id validation.
        /// </summary>
        private DistributorRankEntity GetRank(string rankId)
        {
            if (this.Ranks == null)
            {
                throw new ObjectNotFoundException($"RankId ({rankId}) not found");
            }

            var rank = this.Ranks.SingleOrDefault(r => r.Id == rankId);
            if (rank == null)
            {
                throw new ObjectNotFoundException($"RankId ({rankId}) not found");
            }

            return rank;
        }

        private void SortCategories()
        {
            if (this.Categories != null && this.Categories.Any())
            {
                // Assigns through the `Categories` setter, so the sorted list is revalidated.
                // `OrderBy` on strings uses the current culture's default comparison.
                this.Categories = this.Categories.OrderBy(c => c.Name).ToList();
            }
        }

        private void SortRegions()
        {
            if (this.Regions != null && this.Regions.Any())
            {
                // Assigns through the `Regions` setter, so location, Id and name checks run again
                // after every sort.
                this.Regions = this.Regions.OrderBy(r => r.Name).ToList();
            }
        }

        private void SortRanks()
        {
            if (this.Ranks != null && this.Ranks.Any())
            {
                // `OrderBy` is stable, and Orders are unique, so the result is a strict ascending
                // sequence.
                this.Ranks = this.Ranks.OrderBy(r => r.Order).ToList();
            }
        }

        /// <summary>
        /// Same lookup pattern as `GetRegion` and `GetRank`, used by
        /// `Apply(DistributorChangeCategoryRequest)`.
        /// </summary>
        private DistributorCategoryEntity GetCategory(string categoryId)
        {
            if (this.Categories == null)
            {
                throw new ObjectNotFoundException($"CategoryId ({categoryId}) not found");
            }

            var category = this.Categories.SingleOrDefault(c => c.Id == categoryId);
            if (category == null)
            {
                throw new ObjectNotFoundException($"CategoryId ({categoryId}) not found");
            }

            return category;
        }
        #endregion
    }
}

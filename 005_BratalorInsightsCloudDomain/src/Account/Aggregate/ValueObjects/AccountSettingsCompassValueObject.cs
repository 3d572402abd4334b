/*
 * Holds an account's compass settings, built from a model with field-level checks in the setters.
 * A distributor ID is required, category IDs are normalized and must be unique, the display count
 * must be positive if given, and excluded questionnaire IDs must be unique. The remaining fields
 * are copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountSettingsCompassValueObject
    {
        private string distributorId;
        private string regionId;
        private IEnumerable<string> distributorCategoryIds;
        private int? maxDisplayCount;
        private IEnumerable<string> excludedQuestionnaireIds;

        private AccountSettingsCompassValueObject()
        {
            // Objects built without a model default to including services and not using account
            // services.
            this.IncludeServices = true;
            this.UseAccountServices = false;
        }

        public AccountSettingsCompassValueObject(AccountSettingsCompassModel model)
        {
            this.DistributorId = model.DistributorId;
            this.DistributorCategoryIds = model.DistributorCategoryIds;
            this.MaxDisplayCount = model.MaxDisplayCount;
            this.Sort = model.Sort;
            this.UseInventory = model.UseInventory;
            this.RegionId = model.RegionId;
            this.ExcludedQuestionnaireIds = model.ExcludedQuestionnaireIds;
            this.IncludeServices = model.IncludeServices;
            this.UseAccountServices = model.UseAccountServices;
        }

        public string DistributorId
        {
            get => distributorId;
            private set
            {
                // A missing distributor ID throws, so any stored compass settings have one, which
                // the aggregate's distributor checks compare against.
                RequiredStringValidator.Validate(value, nameof(DistributorId));
                distributorId = value;
            }
        }

        public string RegionId
        {
            get => regionId;
            private set
            {
                regionId = value;
            }
        }

        public IEnumerable<string> DistributorCategoryIds
        {
            get => distributorCategoryIds;
            private set
            {
                // An empty list is turned into null, so "no categories" is always stored as null
                // rather than empty.
                if (value == null || !value.Any())
                {
                    value = null;
                }
                // With a null value both sides are null and the check passes. For ["a","b","a"]
                // the distinct count is 2 against 3 and it throws.
                if (value?.Distinct().Count() != value?.Count())
                {
                    throw new ArgumentException("DistributorCategoryIds must be unique");
                }
                distributorCategoryIds = value;
            }
        }

        public int? MaxDisplayCount
        {
            get => maxDisplayCount;
            private set
            {
                // Null means no limit and is accepted; 0 or a negative number throws, and 1 is the
                // smallest accepted value.
                if (value.HasValue && value.Value < 1) {
                    throw new ArgumentException("MaxDisplayCount must be greater than 0");
                }
                maxDisplayCount = value;
            }
        }

        public AccountSettingsCompassSortEnum Sort { get; private set; }

        public bool UseInventory { get; private set; }

        public IEnumerable<string> ExcludedQuestionnaireIds
        {
            get => excludedQuestionnaireIds;
            private set
            {
                // Unlike the category IDs, an empty list is kept as empty rather than turned into
                // null.
                if (value?.Distinct().Count() != value?.Count())
                {
                    throw new ArgumentException("ExcludedQuestionnaireIds must be unique");
                }
                excludedQuestionnaireIds = value;
            }
        }
        
        public bool IncludeServices { get; private set; }
        
        public bool UseAccountServices { get; private set; }
    }
}

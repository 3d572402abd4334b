/*
 * Holds advanced food settings: an optional list of excluded questionnaire IDs, which must not
 * repeat, and a flag for using account foods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountSettingsAdvancedFoodValueObject
    {
        private IEnumerable<string> excludedQuestionnaireIds;

        private AccountSettingsAdvancedFoodValueObject()
        {
            // Objects built without a model default to not using account foods.
            this.UseAccountFoods = false;
        }

        public AccountSettingsAdvancedFoodValueObject(AccountSettingsAdvancedFoodModel model)
        {
            this.ExcludedQuestionnaireIds = model.ExcludedQuestionnaireIds;
            this.UseAccountFoods = model.UseAccountFoods;
        }

        public IEnumerable<string> ExcludedQuestionnaireIds
        {
            get => this.excludedQuestionnaireIds;
            private set
            {
                // A null list is allowed and stored as null; an empty list passes. Duplicates
                // throw, e.g. ["q1","q1"] gives 1 distinct against 2 items.
                if (value != null && value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("ExcludedQuestionnaireIds must be unique");
                }

                this.excludedQuestionnaireIds = value;
            }
        }

        public bool UseAccountFoods { get; private set; }
    }
}

/*
 * Holds one food category from a basic food program run's results: the category enum Id and the
 * ids of the foods in it. It is built from a BasicFoodProgramRunResultsCategoryModel, and the
 * FoodIds setter normalises and checks the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.Entities
{
    public class BasicFoodProgramRunResultsCategoryEntity
    {
        private IEnumerable<string> foodIds;

        private BasicFoodProgramRunResultsCategoryEntity()
        {
        }

        public BasicFoodProgramRunResultsCategoryEntity(BasicFoodProgramRunResultsCategoryModel model)
        {
            this.Id = model.Id;
            this.FoodIds = model.FoodIds;
        }

        public BasicFoodProgramRunFoodCategoryEnum Id { get; private set; }

        /// <summary>
        /// Null or empty lists are stored as null; repeated food ids throw ArgumentException, so
        /// "x", "y", "x" is rejected.
        /// </summary>
        public IEnumerable<string> FoodIds
        {
            get { return foodIds; }
            private set
            {
                if (value == null || !value.Any())
                {
                    foodIds = null;
                    return;
                }
                if (value.Count() != value.Distinct().Count())
                {
                    throw new ArgumentException("FoodIds must be unique");
                }
                foodIds = value;
            }
        }
    }
}

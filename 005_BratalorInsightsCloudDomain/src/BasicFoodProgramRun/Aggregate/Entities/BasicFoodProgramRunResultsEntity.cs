/*
 * Holds the results of a basic food program run: an optional top category, plus food and category
 * entities built from a results model. The constructor maps each model item to its entity. The
 * public Foods and Categories setters store null for null or empty input and reject duplicate Ids.
 * Both setters store the Select query as given, so each enumeration builds fresh entities from the
 * model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.Entities
{
    public class BasicFoodProgramRunResultsEntity
    {
        private IEnumerable<BasicFoodProgramRunResultsFoodEntity> foods;
        private IEnumerable<BasicFoodProgramRunResultsCategoryEntity> categories;

        private BasicFoodProgramRunResultsEntity()
        {
        }

        public BasicFoodProgramRunResultsEntity(BasicFoodProgramRunResultsModel model)
        {
            this.TopCategory = model.TopCategory;
            // A null model.Foods yields null, which the setter stores as null. The setter's Any
            // and Count calls run each food constructor, so a blank food Id throws during
            // construction.
            this.Foods = model.Foods?.Select(p => new BasicFoodProgramRunResultsFoodEntity(p));
            this.Categories = model.Categories?.Select(p => new BasicFoodProgramRunResultsCategoryEntity(p));
        }

        public BasicFoodProgramRunFoodCategoryEnum? TopCategory { get; private set; }


        public IEnumerable<BasicFoodProgramRunResultsFoodEntity> Foods
        {
            get { return foods; }
            set
            {
                if (value == null || !value.Any())
                {
                    foods = null;
                    return;
                }
                // Uniqueness is checked by Id only; two foods with the same Id but different
                // scores still throw.
                if (value.Select(f => f.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Foods Ids must be unique");
                }
                foods = value;
            }
        }

        public IEnumerable<BasicFoodProgramRunResultsCategoryEntity> Categories
        {
            get { return categories; }
            set
            {
                if (value == null || !value.Any())
                {
                    categories = null;
                    return;
                }
                // Ids here are category enum values, so each category can appear at most once.
                if (value.Select(f => f.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Categories Ids must be unique");
                }
                categories = value;
            }
        }
    }
}

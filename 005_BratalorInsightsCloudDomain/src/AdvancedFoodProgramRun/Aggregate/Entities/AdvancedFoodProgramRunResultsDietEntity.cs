/*
 * Holds one diet's results: its diet Id, an optional top category and the categories built from
 * the model, with each category Id allowed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities
{
	public class AdvancedFoodProgramRunResultsDietEntity
	{
		private IEnumerable<AdvancedFoodProgramRunResultsCategoryEntity> categories;

		private AdvancedFoodProgramRunResultsDietEntity()
		{
		}

		public AdvancedFoodProgramRunResultsDietEntity(
			AdvancedFoodProgramRunResultsDietModel model)
		{
			Id = model.Id;
			TopCategory = model.TopCategory;
			// The Select is deferred, so the setter's Any, Distinct and Count each build new
			// category entities from the model, and every later enumeration of Categories does
			// too.
			Categories = model.Categories?.Select(p => new AdvancedFoodProgramRunResultsCategoryEntity(p));
		}

		public AdvancedFoodProgramRunDietEnum Id { get; set; }

		public AdvancedFoodProgramRunFoodCategoryEnum? TopCategory { get; private set; }

		public IEnumerable<AdvancedFoodProgramRunResultsCategoryEntity> Categories
		{
			get => categories;
			set
			{
				if (value == null || !value.Any())
				{
					categories = null;
					return;
				}

				if (value.Select(f => f.Id).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("Categories Ids must be unique");
				}

				categories = value;
			}
		}
	}
}

/*
 * Holds one results category: its category enum Id and the food ids listed under it, copied from a
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities
{
	public class AdvancedFoodProgramRunResultsCategoryEntity
	{
		private IEnumerable<string> foodIds;

		private AdvancedFoodProgramRunResultsCategoryEntity()
		{
		}

		public AdvancedFoodProgramRunResultsCategoryEntity(
			AdvancedFoodProgramRunResultsCategoryModel model)
		{
			Id = model.Id;
			FoodIds = model.FoodIds;
		}

		public AdvancedFoodProgramRunFoodCategoryEnum Id { get; private set; }

		public IEnumerable<string> FoodIds
		{
			get => foodIds;
			private set
			{
				// Null or empty food ids are stored as null; duplicates such as a, b, a (3 items,
				// 2 distinct) throw ArgumentException.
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

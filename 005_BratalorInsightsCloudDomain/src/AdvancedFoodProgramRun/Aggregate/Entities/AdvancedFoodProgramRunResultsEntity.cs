/*
 * Holds the results of a run as lists of foods and diets built from a results model; each list is
 * stored as null when empty and rejects duplicate Ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities
{
	public class AdvancedFoodProgramRunResultsEntity
	{
		private IEnumerable<AdvancedFoodProgramRunResultsFoodEntity> foods;
		private IEnumerable<AdvancedFoodProgramRunResultsDietEntity> diets;

		private AdvancedFoodProgramRunResultsEntity()
		{
		}

		public AdvancedFoodProgramRunResultsEntity(
			AdvancedFoodProgramRunResultsModel model)
		{
			// Both Selects are deferred, so entities are rebuilt each time the setters or later
			// readers enumerate the lists.
			Foods = model.Foods?.Select(p => new AdvancedFoodProgramRunResultsFoodEntity(p));
			Diets = model.Diets?.Select(p => new AdvancedFoodProgramRunResultsDietEntity(p));
		}

		public IEnumerable<AdvancedFoodProgramRunResultsFoodEntity> Foods
		{
			get => foods;
			set
			{
				if (value == null || !value.Any())
				{
					foods = null;
					return;
				}

				if (value.Select(f => f.Id).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("Foods Ids must be unique");
				}

				foods = value;
			}
		}

		public IEnumerable<AdvancedFoodProgramRunResultsDietEntity> Diets
		{
			get => diets;
			set
			{
				if (value == null || !value.Any())
				{
					diets = null;
					return;
				}

				// Diet Ids are enum values, so two entries for the same diet throw here.
				if (value.Select(f => f.Id).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("Diets Ids must be unique");
				}

				diets = value;
			}
		}
	}
}

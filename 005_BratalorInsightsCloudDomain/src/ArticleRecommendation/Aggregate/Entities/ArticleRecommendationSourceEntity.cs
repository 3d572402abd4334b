/*
 * Wraps a recommendation source model as an entity with a validated Id and the source's
 * LastModifiedDate. The command handler compares that date to detect that a source changed.
 */
using System;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate.Entities
{
	/// <summary>
	/// Article recommendation source
	/// </summary>
	public class ArticleRecommendationSourceEntity
	{
		private string id;

		private ArticleRecommendationSourceEntity() { }

		public ArticleRecommendationSourceEntity(ArticleRecommendationSourceModel model)
		{
			Id = model.Id;
			LastModifiedDate = model.LastModifiedDate;
		}

		public string Id
		{
			get => id;
			private set
			{
				RequiredStringValidator.Validate(value, "Id");
				id = value;
			}
		}
		/// <summary>
		/// A default DateTime is accepted, since no check is applied here.
		/// </summary>
		public DateTime LastModifiedDate { get; private set; }
	}
}

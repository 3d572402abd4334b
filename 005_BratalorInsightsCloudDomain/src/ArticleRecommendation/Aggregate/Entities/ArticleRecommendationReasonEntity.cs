/*
 * Wraps a recommendation reason model as an entity with a validated Id and a Type taken from the
 * model's enum. Only the model-based constructor applies validation.
 */
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate.Entities
{
	/// <summary>
	/// Article recommendation reason reason
	/// </summary>
	public class ArticleRecommendationReasonEntity
	{
		private string id;

		private ArticleRecommendationReasonEntity() { }

		public ArticleRecommendationReasonEntity(ArticleRecommendationReasonModel model)
		{
			Id = model.Id;
			Type = model.Type;
		}

		public string Id
		{
			get => id;
			private set
			{
				// An Id that the validator rejects stops construction before Type is copied.
				RequiredStringValidator.Validate(value, "Id");
				id = value;
			}
		}
		public ArticleRecommendationReasonEnum Type { get; private set; }
	}
}

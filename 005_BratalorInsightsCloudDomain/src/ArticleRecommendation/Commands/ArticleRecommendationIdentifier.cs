using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands
{
	/// <summary>
	/// Article Recommendation identifier
	/// </summary>
	public class ArticleRecommendationIdentifier : AggregateIdentifier
	{
		/// <summary>
		/// Identifier constructor
		/// </summary>
		public ArticleRecommendationIdentifier()
		{
		}

		/// <summary>
		/// Identifier constructor
		/// </summary>
		/// <param name="accountId">Account identifier</param>
		/// <param name="id">Article Recommendation identifier</param>
		public ArticleRecommendationIdentifier(string accountId, string id) : this()
		{
			// Sets the container and item names that the Identifier attributes map to Accounts and
			// ArticleRecommendations.
			AccountId = accountId;
			Id = id;
		}

		/// <summary>
		/// Identifier constructor
		/// </summary>
		/// <param name="accountId">Account identifier</param>
		/// <param name="id">Article Recommendation identifier</param>
		/// <param name="eTag">ETag</param>
		public ArticleRecommendationIdentifier(string accountId, string id, string eTag) : this(accountId, id)
		{
			// The ETag is carried along with the identifier to the storage call.
			ETag = eTag;
		}

		/// <summary>
		/// Container
		/// </summary>
		[Identifier("Accounts")]
		public string AccountId { get; set; }

		/// <summary>
		/// Article Recommendation identifier
		/// </summary>
		[Identifier("ArticleRecommendations")]
		public sealed override string Id { get; set; }
	}
}

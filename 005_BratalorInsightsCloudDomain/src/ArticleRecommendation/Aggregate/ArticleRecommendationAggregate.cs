/*
 * Holds one article recommendation as a domain aggregate: the account and recommendation ids, the
 * client and article ids, and a reason entity and a source entity. The public constructor copies
 * ids from an identifier and values from a create request, then wraps the request's reason and
 * source models in entities. Every property setter validates its value, so the public constructor
 * either fails or yields an instance with all six values set. The parameterless private
 * constructor does no validation and leaves every field unset.
 */
using System;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate
{
	/// <summary>
	/// Article recommendation aggregate
	/// </summary>
	public class ArticleRecommendationAggregate : IAggregate
	{
		private string accountId;
		private string id;
		private string clientId;
		private string articleId;
		private ArticleRecommendationReasonEntity reason;
		private ArticleRecommendationSourceEntity source;

		/// <summary>
		/// Leaves all fields null; only code that fills them by other means should use this path.
		/// </summary>
		private ArticleRecommendationAggregate() { }

		[Identifier("Accounts")]
		public string AccountId
		{
			get => accountId;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(AccountId));
				accountId = value;
			}
		}

		[Identifier("ArticleRecommendations")]
		public string Id
		{
			get => id;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(Id));
				id = value;
			}
		}

		public string ClientId
		{
			get => clientId;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(ClientId));
				clientId = value;
			}
		}

		public string ArticleId
		{
			get => articleId;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(ArticleId));
				articleId = value;
			}
		}

		/// <summary>
		/// Unlike the id properties, Reason and Source have public setters, so they can be replaced
		/// after construction, but never with null.
		/// </summary>
		public ArticleRecommendationReasonEntity Reason
		{
			get => reason;
			set => reason = value ?? throw new ArgumentNullException(nameof(Reason));
		}

		public ArticleRecommendationSourceEntity Source
		{
			get => source;
			set => source = value ?? throw new ArgumentNullException(nameof(Source));
		}

		/// <summary>
		/// Article recommendation CreatSe aggregate constructor
		/// </summary>
		/// <param name="identifier">Article recommendation identifier</param>
		/// <param name="request">Article recommendation create request</param>
		public ArticleRecommendationAggregate(ArticleRecommendationIdentifier identifier, ArticleRecommendationCreateRequest request)
		{
			// Id comes from the identifier, so callers must fill identifier.Id before
			// constructing; the command handler sets it to a hash first.
			AccountId = identifier.AccountId;
			Id = identifier.Id;
			
			ClientId = request.ClientId;
			ArticleId = request.ArticleId;
			// request.Reason and request.Source must be non-null, because the entity constructors
			// read their fields directly.
			Reason = new ArticleRecommendationReasonEntity(request.Reason);
			Source = new ArticleRecommendationSourceEntity(request.Source);
		}
	}
}

/*
 * Handles create, remove and bulk-sync commands for article recommendations. Create derives the
 * recommendation id from an MD5 hash of its key fields, so the same client, article, reason and
 * source always map to the same id. The sync command reads every stored recommendation for a
 * client and source and computes which ids to delete and which requests to create. It then reuses
 * the remove and create handlers for each item, always deleting before creating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Aggregate;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Models;
using Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ArticleRecommendation.Commands
{
	public class ArticleRecommendationCommandHandler : IArticleRecommendationCommandHandler
	{
		private readonly IArticleRecommendationRepository articleRecommendationRepository;
		private readonly IArticleRecommendationQueryHandler articleRecommendationQueryHandler;

		public ArticleRecommendationCommandHandler(IArticleRecommendationRepository articleRecommendationRepository, IArticleRecommendationQueryHandler articleRecommendationQueryHandler)
		{
			this.articleRecommendationRepository = articleRecommendationRepository;
			this.articleRecommendationQueryHandler = articleRecommendationQueryHandler;
		}

		public async Task<ArticleRecommendationModel> HandleAsync(ArticleRecommendationCommand<ArticleRecommendationCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null)
				throw new ArgumentNullException(nameof(command.Request));
			
			RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
			RequiredStringValidator.Validate(command.Request.ClientId, "ClientId");
			RequiredStringValidator.Validate(command.Request.ArticleId, "ArticleId");
			// The null-conditional passes null to the validator for a missing Reason or Source
			// instead of throwing here; both checks report the name "Id".
			RequiredStringValidator.Validate(command.Request.Reason?.Id, "Id");
			RequiredStringValidator.Validate(command.Request.Source?.Id, "Id");
			
			// Example: ClientId "c1", ArticleId "a9", reason Id "r2", source Id "s1" give
			// "c1.a9.<Type>.r2.s1", with Type rendered as its enum name.
			string itemKey = $"{command.Request.ClientId}.{command.Request.ArticleId}.{command.Request.Reason.Type}.{command.Request.Reason.Id}.{command.Request.Source.Id}";

			// Lower-casing keeps ids from this path identical to those computed in the sync
			// method, which compares them as strings.
			command.Identifier.Id = Md5Hasher.GetHash(itemKey).ToLowerInvariant();

			ArticleRecommendationAggregate aggregate = new ArticleRecommendationAggregate(command.Identifier, command.Request);

			// Inserting the same key twice yields the same Id, so the repository decides what a
			// repeat insert does.
			return await articleRecommendationRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
		}

		public async Task HandleAsync(ArticleRecommendationCommand<ArticleRecommendationRemoveRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null)
				throw new ArgumentNullException(nameof(command.Request));

			RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
			// Only the identifier is used; the remove request carries no data.
			RequiredStringValidator.Validate(command.Identifier.Id, "Id");

			await articleRecommendationRepository.DeleteAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Sync outcome for a client and source, based on the stored set, the incoming list and the
		/// source's last-modified date. With an unchanged date and old set {A,B} and new set {B,C},
		/// A is deleted and C created, so Removed is 1 and Added is 1. If any stored item has a
		/// different date, all stored items are deleted and every incoming item is created again.
		/// </summary>
		public async Task<ArticleRecommendationChangeSourceRecommendationsResultModel> HandleAsync(ArticleRecommendationCommand<ArticleRecommendationChangeSourceRecommendationsRequest> command, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (command.Request == null)
				throw new ArgumentNullException(nameof(command.Request));

			RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
			RequiredStringValidator.Validate(command.Request.ClientId, "ClientId");
			RequiredStringValidator.Validate(command.Request.Source?.Id, "Id");
			
			ArticleRecommendationChangeSourceRecommendationsResultModel result = new ArticleRecommendationChangeSourceRecommendationsResultModel();

			// Paged = false asks for the whole set in one result, because the delete and duplicate
			// checks need every existing id.
			IEnumerable<ArticleRecommendationModel> currentRecommendations = (await articleRecommendationQueryHandler.HandleAsync(new ArticleRecommendationGetAllQuery
			{
				AccountId = command.Identifier.AccountId,
				ClientId = command.Request.ClientId,
				SourceId = command.Request.Source.Id,
				Paged = false
			}).ConfigureAwait(false)).Items;

			// ToDictionary throws if two stored recommendations share an Id.
			var oldModels = currentRecommendations?.ToDictionary(r => r.Id) ?? new Dictionary<string, ArticleRecommendationModel>();
			bool oldModelIsNewer = false;
			if (currentRecommendations != null && currentRecommendations.Any())
			{
				//En caso de tener nuevas recomendaciones evitamos comprobar si se han modificado y vamos a borrar todos.
				oldModelIsNewer = currentRecommendations.Any(r => r.Source.LastModifiedDate != command.Request.Source.LastModifiedDate);
			}
			
			HashSet<string> oldIdHashSet = new HashSet<string>(oldModels.Keys);

			// Uses the same key format and casing as the create handler, so these hashes equal the
			// ids the create handler generates.
			List<string> newIds = command.Request.SourceRecommendations?.Select(r => Md5Hasher.GetHash($"{command.Request.ClientId}.{r.ArticleId}.{r.Reason.Type}.{r.Reason.Id}.{command.Request.Source.Id}").ToLowerInvariant()).ToList() ?? new List<string>();

			HashSet<string> newIdHashSet = new HashSet<string>(newIds);

			List<string> idsToDelete;
			if (currentRecommendations != null && currentRecommendations.Any())
			{
				if (oldModelIsNewer)
				{
					// On a date change every stored recommendation goes, including ones whose key
					// is also in the new list; they are re-created below with the new source date.
					idsToDelete = currentRecommendations.Select(r => r.Id).ToList();
				}
				else
				{
					// Same date: keep stored ids that appear in the new list, delete the rest.
					idsToDelete = currentRecommendations.Select(r => r.Id).Where(i => !newIdHashSet.Contains(i)).ToList();
				}
			}
			else
			{
				idsToDelete = new List<string>();
			}
			
			//In case the lastModifiedDate has changed we avoid checking for duplicates, since all recommendations will be deprecated.
			if (command.Request.SourceRecommendations != null && command.Request.SourceRecommendations.Any() && currentRecommendations != null && currentRecommendations.Any() && !oldModelIsNewer)
			{
				// Drops incoming items whose hash is already stored, so unchanged recommendations
				// are not inserted again; this replaces the request's list, so the Added count
				// below reflects only the filtered items.
				command.Request.SourceRecommendations = command.Request.SourceRecommendations.Where(r =>
				{
					string hash = Md5Hasher
					              .GetHash(
						              $"{command.Request.ClientId}.{r.ArticleId}.{r.Reason.Type}.{r.Reason.Id}.{command.Request.Source.Id}")
					              .ToLowerInvariant();
					return !oldIdHashSet.Contains(hash);
				}).ToList();
			}
			

			if (idsToDelete.Any())
			{
				// Deletes run before creates; in the date-change case a key present in both lists
				// is removed first and then inserted fresh, and the reverse order would delete the
				// newly created item.
				foreach (string id in idsToDelete)
				{
					ArticleRecommendationCommand<ArticleRecommendationRemoveRequest> removeCommand = new ArticleRecommendationCommand<ArticleRecommendationRemoveRequest>(
						new ArticleRecommendationIdentifier
						{
							AccountId = command.Identifier.AccountId,
							Id = id
						},
						new ArticleRecommendationRemoveRequest(),
						command.CreatedByUserId);

					// Goes through the remove handler, so each id is validated and deleted one at
					// a time.
					await HandleAsync(removeCommand).ConfigureAwait(false);
				}
				result.Removed = idsToDelete.Count();
			}

			if (command.Request.SourceRecommendations != null && command.Request.SourceRecommendations.Any())
			{
				foreach (ArticleSourceRecommendationModel sourceRecommendation in command.Request.SourceRecommendations)
				{
					ArticleRecommendationCommand<ArticleRecommendationCreateRequest> createCommand = new ArticleRecommendationCommand<ArticleRecommendationCreateRequest>(
						new ArticleRecommendationIdentifier
						{
							AccountId = command.Identifier.AccountId
						},
						new ArticleRecommendationCreateRequest
						{
							ClientId = command.Request.ClientId,
							Source = command.Request.Source,
							ArticleId = sourceRecommendation.ArticleId,
							Reason = sourceRecommendation.Reason
						}, command.CreatedByUserId);

					// The create handler computes the hash id itself, since the identifier is
					// built without an Id.
					await HandleAsync(createCommand).ConfigureAwait(false);
				}

				result.Added = command.Request.SourceRecommendations.Count();
			}

			return result;
		}
	}
}

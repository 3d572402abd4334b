/*
 * Handles the write side for Compass 5 products: adding one, renaming or archiving one, and
 * pushing the current product names to a Chargify metafield. Add and change first check that the
 * name is neither a name nor an alias of another product, compared after full normalization. Add
 * also checks that the id belongs to an existing Pro product. Both checks read through the query
 * handler. Only after they pass is an aggregate built or loaded, changed and written through the
 * repository, so a failed check never reaches the repository.
 */
namespace Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands
{
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Aggregate;
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Commands.Requests;
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Infrastructure;
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Models;
	using Bratalor.Central.Cloud.Domain.ChargifyCompass5Product.Queries;
	using Bratalor.Central.Cloud.Domain.Common;
	using Bratalor.Central.Cloud.Domain.Common.Models;
	using Bratalor.Chargify.Domain.Metafield;
	using Bratalor.Chargify.Domain.Metafield.Commands;
	using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
	using Bratalor.Chargify.Domain.Metafield.Models;
	using ZettaVision.CloudCore.Domain;
	using ZettaVision.CloudCore.Domain.Exceptions;
	using ZettaVision.CloudCore.Domain.Models; 
	using Bratalor.Pro.WebClient.Domain.Product.Models;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	public class ChargifyCompass5ProductCommandHandler : IChargifyCompass5ProductCommandHandler
	{
		private readonly IChargifyCompass5ProductRepository chargifyCompass5ProductRepository;
		private readonly IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler;
		/// <summary>
		/// Used only by the metafield handler to send the change request to Chargify.
		/// </summary>
		private readonly IMetafieldWebClient metafieldWebClient;

		public ChargifyCompass5ProductCommandHandler(IChargifyCompass5ProductRepository chargifyCompass5ProductRepository, IChargifyCompass5ProductQueryHandler chargifyCompass5ProductQueryHandler, IMetafieldWebClient metafieldWebClient)
		{
			this.chargifyCompass5ProductRepository = chargifyCompass5ProductRepository;
			this.chargifyCompass5ProductQueryHandler = chargifyCompass5ProductQueryHandler;
			this.metafieldWebClient = metafieldWebClient;
		}

		/// <summary>
		/// Adds a product whose id must be an existing Pro product id. The checks run in this
		/// order: request not null, Name required, id matches a Pro product, name unused. The first
		/// check that fails throws, and nothing is inserted. The returned model comes from the
		/// repository insert.
		/// </summary>
		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductAddRequest> command, CancellationToken cancellationToken = default)
		{
			if (command.Request == null)
			{
				throw new ArgumentNullException(nameof(command.Request));
			}

			RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

			await this.ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);
			// A null id excludes nothing, so the new name is compared with the name and aliases of
			// every stored product.
			await this.ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);

			var aggregate = new ChargifyCompass5ProductAggregate(command.Identifier, command.Request);
			var result = await this.chargifyCompass5ProductRepository.InsertAsync(aggregate, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

			return result;
		}

		/// <summary>
		/// Loads every Pro product, mapped or not, and throws ObjectNotFoundException unless one
		/// has exactly this id. A null or empty product list makes every id fail. The id itself
		/// must be non-empty first.
		/// </summary>
		private async Task ValidateProductIdAsync(string id)
		{
			RequiredStringValidator.Validate(id, nameof(id));

			var proProducts = await this.chargifyCompass5ProductQueryHandler.HandleAsync(new ChargifyCompass5ProductGetAllProProducts()).ConfigureAwait(false);
			var allProProductIds = new HashSet<string>();
			if (proProducts != null && proProducts.Any())
			{
				allProProductIds.UnionWith(proProducts.Select(p => p.Id));
			}

			if (!allProProductIds.Contains(id))
			{
				throw new ObjectNotFoundException($"Pro product {id} does not exist.");
			}
		}

		/// <summary>
		/// Throws ObjectAlreadyExistsException when the normalized name equals the normalized name
		/// or any normalized alias of another product. id is the product being changed and is left
		/// out of the comparison; add passes null. Example: product A has name Alpha and alias
		/// Beta. Adding Beta throws, but changing A itself to Beta passes, because A is filtered
		/// out.
		/// </summary>
		private async Task ValidateNameIsNotInUseAsync(string name, string id, CancellationToken cancellationToken)
		{
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			// Paged = false makes the query handler gather every page, so the check sees all
			// products and not only the first page.
			var result = await this.chargifyCompass5ProductQueryHandler.HandleAsync(new ChargifyCompass5ProductGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false);
			var chargifyCompass5Products = result.Items;
			if (chargifyCompass5Products == null || !chargifyCompass5Products.Any())
			{
				// no other entity, so no need to validate
				return;
			}

			if (!string.IsNullOrEmpty(id))
			{
				// if this is update, filter out the current entity
				chargifyCompass5Products = chargifyCompass5Products.Where(p => p.Id != id);
				// Only the current product existed, so no other name can clash.
				if (!chargifyCompass5Products.Any())
				{
					return;
				}
			}

			// Names and aliases of all other products go into one set in normalized form, so a new
			// name clashes with either kind alike.
			var allNamesAndAliases = new HashSet<string>();
			foreach (var chargifyCompass5Product in chargifyCompass5Products)
			{
				if (!string.IsNullOrEmpty(chargifyCompass5Product.Name))
				{
					allNamesAndAliases.Add(StringNormalizer.Normalize(chargifyCompass5Product.Name, StringNormalizerLevelEnum.Full));
				}

				if (chargifyCompass5Product.Aliases != null)
				{
					allNamesAndAliases.UnionWith(chargifyCompass5Product.Aliases.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)));
				}
			}

			if (!allNamesAndAliases.Any())
			{
				return;
			}

			if (allNamesAndAliases.Contains(StringNormalizer.Normalize(name, StringNormalizerLevelEnum.Full)))
			{
				// The exception carries Error=NameAlreadyExists and the rejected name under
				// NameAlreadyInUse in its data, alongside the message.
				var exception = new ObjectAlreadyExistsException($"Name '{name}' already exist")
					.AddToData("Error", "NameAlreadyExists")
					.AddToData("NameAlreadyInUse", name);

				throw exception;
			}
		}

		/// <summary>
		/// Renames a stored product or sets its Archived flag. ETag and Name are required, and ETag
		/// travels with the identifier into LoadAsync. The aggregate is loaded before the name
		/// check. Then the request is applied, and the loaded aggregate with its metadata is handed
		/// to the repository update.
		/// </summary>
		public async Task<ChargifyCompass5ProductModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductChangeRequest> command, CancellationToken cancellationToken = default)
		{
			if (command.Request == null)
			{
				throw new ArgumentNullException(nameof(command.Request));
			}

			RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));
			RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

			var aggregateWithMetadata = await this.chargifyCompass5ProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

			// Passing the product's own id keeps its current name and aliases from blocking the
			// change, e.g. keeping the same name while only toggling Archived.
			await this.ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

			aggregateWithMetadata.Aggregate.Apply(command.Request);
			var result = await this.chargifyCompass5ProductRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);
			return result;
		}

		/// <summary>
		/// Rebuilds the subscription-level dropdown metafield named Compass 5 Library so its
		/// options are the sorted names of all non-archived products. The request carries no data;
		/// the list comes only from stored products. CSV, invoices, statements and portal are all
		/// switched on in the scope. The result is whatever the metafield client returns.
		/// </summary>
		public async Task<MetafieldModel> HandleAsync(ChargifyCompass5ProductCommand<ChargifyCompass5ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default)
		{
			var result = await this.chargifyCompass5ProductQueryHandler.HandleAsync(new ChargifyCompass5ProductGetAllQuery { Paged = false, Archived = false }, cancellationToken).ConfigureAwait(false);
			// If Items is null, the list stays null, and so does the dropdown's Enum; it does not
			// become empty.
			var allOnlyCompass5ProductNames = result.Items?.Select(p => p.Name).OrderBy(n => n).ToList();

			var metafieldChangeRequest = new MetafieldChangeRequest
			{
				CurrentName = "Compass 5 Library",
				Name = "Compass 5 Library",
				Scope = new MetafieldScopeModel
				{
					Csv = true,
					Invoices = true,
					Statements = true,
					Portal = true,
				},
				InputType = "dropdown",
				Enum = allOnlyCompass5ProductNames,
			};

			var id = new MetafieldIdentifier
			{
				ResourceType = "subscriptions",
			};

			var metafieldCommand = new MetafieldCommand<MetafieldChangeRequest>(id, metafieldChangeRequest);
			var metafieldModel = await this.metafieldWebClient.HandleAsync(metafieldCommand, cancellationToken).ConfigureAwait(false);
			return metafieldModel;
		}
	}
}

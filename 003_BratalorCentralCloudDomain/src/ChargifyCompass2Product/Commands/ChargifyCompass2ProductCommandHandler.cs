/*
 * Handles the write side for Chargify Compass 2 products: adding a record, changing its name or
 * archived flag, and pushing the current product names to a Chargify metafield. Add and change
 * both validate the request, then call ValidateNameIsNotInUseAsync, which reads every stored
 * product through the query handler and compares normalized names and aliases. Add also checks the
 * id against the full product list from the Compass web client. Add persists through repository
 * insert, and change through load, apply and update. The metafield command only reads products and
 * writes to the metafield web client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Aggregate;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Infrastructure;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Models;
using Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Queries;
using Bratalor.Central.Cloud.Domain.Common;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Chargify.Domain.Metafield;
using Bratalor.Chargify.Domain.Metafield.Commands;
using Bratalor.Chargify.Domain.Metafield.Commands.Requests;
using Bratalor.Chargify.Domain.Metafield.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;


namespace Bratalor.Central.Cloud.Domain.ChargifyCompass2Product.Commands
{
	public class ChargifyCompass2ProductCommandHandler : IChargifyCompass2ProductCommandHandler
    {
		private readonly IChargifyCompass2ProductRepository chargifyCompass2ProductRepository;
		private readonly IChargifyCompass2ProductQueryHandler chargifyCompass2ProductQueryHandler;
		private readonly IMetafieldWebClient metafieldWebClient;

        public ChargifyCompass2ProductCommandHandler(
			IChargifyCompass2ProductRepository chargifyCompass2ProductRepository,
			IChargifyCompass2ProductQueryHandler chargifyCompass2ProductQueryHandler,
			IMetafieldWebClient metafieldWebClient
		)
        {
			this.chargifyCompass2ProductRepository = chargifyCompass2ProductRepository;
			this.chargifyCompass2ProductQueryHandler = chargifyCompass2ProductQueryHandler;
			this.metafieldWebClient = metafieldWebClient;
		}

		/// <summary>
		/// Adds a record whose id must already exist as a Compass 2 product. The checks run in the
		/// order name, id, duplicate name, so a blank name fails before any remote call is made.
		/// </summary>
		public async Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductAddRequest> command, CancellationToken cancellationToken = default)
        {
			if (command.Request == null)
			{
				throw new ArgumentNullException(nameof(command.Request));
			}

			// Name
			RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

			// Validate Compass Product Id
			await ValidateProductIdAsync(command.Identifier.Id).ConfigureAwait(false);

			// Validate name and aliases have no duplicates
			await ValidateNameIsNotInUseAsync(command.Request.Name, null, cancellationToken).ConfigureAwait(false);

			// The aggregate is built only after every check has passed, so a rejected request
			// never reaches the repository.
			var aggregate = new ChargifyCompass2ProductAggregate(command.Identifier, command.Request);

			// Inserts with the command's user id and returns the stored model to the caller.
			return await chargifyCompass2ProductRepository.InsertAsync(aggregate, command.CreatedByUserId, null, null, null, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Throws ObjectNotFoundException unless id matches a product id from the Compass web
		/// client. The query asks for all products, mapped or not, so an id already used by another
		/// record still passes here.
		/// </summary>
		private async Task ValidateProductIdAsync(string id)
		{
			RequiredStringValidator.Validate(id, nameof(id));

			var products = await chargifyCompass2ProductQueryHandler.HandleAsync(new ChargifyCompass2ProductGetAllCompass2Products(), CancellationToken.None).ConfigureAwait(false);

			var productIds = new HashSet<string>();
			// A null or empty product list leaves the set empty, so any id is then reported as not
			// found.
			if (products != null && products.Any())
			{
				productIds.UnionWith(products.Select(p => p.Id));
			}

			if (!productIds.Contains(id))
			{
				throw new ObjectNotFoundException($"Compass 2 product {id} does not exist.");
			}
		}

		/// <summary>
		/// Throws ObjectAlreadyExistsException when name, after full normalization, equals the
		/// normalized name or any alias of another stored product. id names the record to leave
		/// out, and is null when adding. Example: renaming product P1 to its own current name skips
		/// P1, so there is no error, while adding a second product with that name throws.
		/// </summary>
		private async Task ValidateNameIsNotInUseAsync(string name, string id, CancellationToken cancellationToken)
		{
			// Both callers have already rejected blank names, so this only guards direct use.
			if (string.IsNullOrEmpty(name))
			{
				return;
			}

			// Get all products
			var products = (await chargifyCompass2ProductQueryHandler.HandleAsync(new ChargifyCompass2ProductGetAllQuery { Paged = false }, cancellationToken).ConfigureAwait(false)).Items;

			// Paged = false makes the query handler walk every page, and no Archived filter is
			// set, so every stored record is compared.
			if (products == null || !products.Any())
			{
				return;
			}

			// Exclude current product
			if (!string.IsNullOrEmpty(id))
			{
				// Leaving the current record out lets a product keep its own name and aliases
				// during a change.
				products = products.Where(p => p.Id != id);

				if (!products.Any())
				{
					return;
				}
			}

			// Names and aliases share one set, so a new name clashes with either kind.
			var existingValues = new HashSet<string>();

			foreach (var product in products)
			{
				// Name
				if (!string.IsNullOrEmpty(product.Name))
				{
					existingValues.Add(StringNormalizer.Normalize(product.Name, StringNormalizerLevelEnum.Full));
				}

				// Aliases
				if (product.Aliases != null)
				{
					existingValues.UnionWith(product.Aliases.Select(a => StringNormalizer.Normalize(a, StringNormalizerLevelEnum.Full)));
				}
			}

			if (!existingValues.Any())
			{
				return;
			}

			string normalizedName = StringNormalizer.Normalize(name, StringNormalizerLevelEnum.Full);
			if (existingValues.Contains(normalizedName))
			{
				// The data entries carry an error code and the rejected name for the caller.
				throw new ObjectAlreadyExistsException($"Name '{name}' already exist")
					.AddToData("Error", ExceptionErrorsEnum.NameAlreadyExists.ToString())
					.AddToData("NameAlreadyInUse", name);
			}
		}


		/// <summary>
		/// Changes a record's name and archived flag. The ETag is required on the identifier that
		/// LoadAsync receives.
		/// </summary>
		public async Task<ChargifyCompass2ProductModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductChangeRequest> command, CancellationToken cancellationToken = default)
		{
			if (command.Request == null)
			{
				throw new ArgumentNullException(nameof(command.Request));
			}

			// Etag
			RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

			// Name
			RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

			var aggregateWithMetadata = await chargifyCompass2ProductRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

			// Validate name and aliases have no duplicates
			await ValidateNameIsNotInUseAsync(command.Request.Name, command.Identifier.Id, cancellationToken).ConfigureAwait(false);

			// Applied only after the name check, so a clashing name leaves the aggregate
			// untouched.
			aggregateWithMetadata.Aggregate.Apply(command.Request);

			return await chargifyCompass2ProductRepository.UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, null, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Replaces the dropdown choices of the subscription metafield with the sorted names of all
		/// unarchived products, read across every page. Example: unarchived products named Beta and
		/// Alpha give the choice list Alpha, Beta, and an archived product's name drops out.
		/// </summary>
		public async Task<MetafieldModel> HandleAsync(ChargifyCompass2ProductCommand<ChargifyCompass2ProductUpdateChargifyMetafieldRequest> command, CancellationToken cancellationToken = default)
		{
			var products = (await chargifyCompass2ProductQueryHandler.HandleAsync(new ChargifyCompass2ProductGetAllQuery { Paged = false, Archived = false }, cancellationToken).ConfigureAwait(false)).Items;
			var enums = products?.Select(p => p.Name).OrderBy(n => n).ToList();

			// CurrentName and Name are equal, so the metafield keeps its name while its scope,
			// input type and choices are set.
			return await metafieldWebClient.HandleAsync(
				new MetafieldCommand<MetafieldChangeRequest>(
					new() { ResourceType = "subscriptions" },
					new MetafieldChangeRequest
					{
						CurrentName = "Compass 2 Library",
						Name = "Compass 2 Library",
						Scope = new() { Csv = true, Invoices = true, Statements = true, Portal = true },
						InputType = "dropdown",
						Enum = enums
					}
				),
				cancellationToken
			).ConfigureAwait(false);
		}
	}
}

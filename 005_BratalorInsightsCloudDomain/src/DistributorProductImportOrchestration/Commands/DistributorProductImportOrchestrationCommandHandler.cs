/*
 * Drives the import of distributor products from an uploaded .xlsx file in two stages. Creation
 * validates the input and the distributor, stores the file stream under a new file id and creates
 * the orchestration run carrying that id. Processing reads the stored file back, parses its rows
 * and creates one distributor product per new row through the product command handler, returning
 * counts of added and skipped rows. Rewind and terminate hand the run identifier and reason
 * straight to the orchestration repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Distributor.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Queries;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands
{
    public class DistributorProductImportOrchestrationCommandHandler : IDistributorProductImportOrchestrationCommandHandler
    {
        private readonly IDistributorProductImportOrchestrationRepository distributorProductImportOrchestrationRepository;
        /// <summary>
        /// Stores uploaded files by id; processing reads them back through
        /// distributorProductImportOrchestrationFileReader.
        /// </summary>
        private readonly IDistributorProductImportOrchestrationFileRepository distributorProductImportOrchestrationFileRepository;
        private readonly IDistributorProductImportOrchestrationFileReader distributorProductImportOrchestrationFileReader;
        private readonly IDistributorProductImportOrchestrationExcelReader distributorProductImportOrchestrationExcelReader;
        private readonly IDistributorReader distributorReader;
        private readonly IDistributorProductReader distributorProductReader;
        private readonly IDistributorProductCommandHandler distributorProductCommandHandler;

        public DistributorProductImportOrchestrationCommandHandler(
            IDistributorProductImportOrchestrationRepository distributorProductImportOrchestrationRepository,
            IDistributorProductImportOrchestrationFileRepository distributorProductImportOrchestrationFileRepository,
            IDistributorProductImportOrchestrationFileReader distributorProductImportOrchestrationFileReader,
            IDistributorProductImportOrchestrationExcelReader distributorProductImportOrchestrationExcelReader,
            IDistributorReader distributorReader,
            IDistributorProductReader distributorProductReader,
            IDistributorProductCommandHandler distributorProductCommandHandler)
        {
            this.distributorProductImportOrchestrationRepository = distributorProductImportOrchestrationRepository;
            this.distributorProductImportOrchestrationFileRepository = distributorProductImportOrchestrationFileRepository;
            this.distributorProductImportOrchestrationFileReader = distributorProductImportOrchestrationFileReader;
            this.distributorProductImportOrchestrationExcelReader = distributorProductImportOrchestrationExcelReader;
            this.distributorReader = distributorReader;
            this.distributorProductReader = distributorProductReader;
            this.distributorProductCommandHandler = distributorProductCommandHandler;
        }

        /// <summary>
        /// Keeps the spreadsheet under a new file id and starts the import with the distributor and that id.
        /// </summary>
        public async Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationCreateRequest<DistributorProductImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default)
        {
            // A null Request or a null Input both throw ArgumentNullException through the
            // null-conditional.
            if (command.Request?.Input == null) throw new ArgumentNullException(nameof(command.Request.Input));
            if (command.Request.Input.File?.Stream == null) throw new ArgumentNullException(nameof(command.Request.Input.File));
            // A null file name is accepted. A given name is compared in lower case, so "Data.XLSX"
            // passes and "data.csv" throws.
            if (command.Request.Input.File.FileName != null && !command.Request.Input.File.FileName.ToLowerInvariant().EndsWith(".xlsx"))
            {
                throw new ArgumentException("File Name must end in .xlsx");
            }

            // Validates the id string before the lookup below, so an empty id fails before any
            // read.
            RequiredStringValidator.Validate(command.Request.Input.DistributorId, nameof(command.Request.Input.DistributorId));
            // Throws ObjectNotFoundException for an unknown distributor.
            await distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = command.Request.Input.DistributorId }, cancellationToken).ConfigureAwait(false);
            // A fresh GuidId per upload keeps each stored file apart, even for the same
            // distributor.
            var input = new DistributorProductImportOrchestrationInputModel
            {
                DistributorId = command.Request.Input.DistributorId,
                FileId = GuidId.GetNewId(),
            };
            // The file is stored before the run is created, so the FileId in the run already
            // points at stored content when processing reads it.
            await distributorProductImportOrchestrationFileRepository.InsertAsync(input.FileId, command.Request.Input.File.Stream, cancellationToken).ConfigureAwait(false);
            return await distributorProductImportOrchestrationRepository.CreateAsync(input, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds a product per row; a row whose legacy id or name the distributor already has is skipped. Region and
        /// category names are the distributor's own (case aside).
        /// </summary>
        public async Task<DistributorProductImportOrchestrationProgressModel> HandleAsync(DistributorProductImportOrchestrationCommand<DistributorProductImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default)
        {
            // Here the distributor lookup is the only check on DistributorId.
            if (command.Request?.Input == null) throw new ArgumentNullException(nameof(command.Request.Input));
            var distributor = await distributorReader.HandleAsync(new DistributorGetByIdQuery { Id = command.Request.Input.DistributorId }, cancellationToken).ConfigureAwait(false);
            // Loads every product of the distributor unpaged to build the duplicate sets below.
            var products = (await distributorProductReader.HandleAsync(new DistributorProductGetAllQuery { DistributorId = distributor.Id, Paged = false }, cancellationToken).ConfigureAwait(false)).Items;
            // Legacy ids compare case-sensitively, and products without one are left out. Names
            // ignore case, so an existing "Apple Juice" causes a row named "apple juice" to be
            // skipped.
            var legacyIds = new HashSet<string>(products.Where(p => p.LegacyId != null).Select(p => p.LegacyId));
            var names = new HashSet<string>(products.Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
            IEnumerable<DistributorProductImportOrchestrationExcelRowModel> rows;
            // ToList parses every row inside the using block, so the rows are already read when
            // the file is disposed.
            using (var file = await distributorProductImportOrchestrationFileReader.GetAsync(command.Request.Input.FileId, cancellationToken).ConfigureAwait(false))
            {
                rows = distributorProductImportOrchestrationExcelReader.GetExcelModel(file).ToList();
            }

            var progress = new DistributorProductImportOrchestrationProgressModel();
            foreach (var row in rows)
            {
                // A row is skipped if either its legacy id or its name matches. A null name is
                // looked up as empty, so it is skipped only when a stored product has an empty
                // name.
                if ((row.LegacyId != null && legacyIds.Contains(row.LegacyId)) || names.Contains(row.Name ?? string.Empty))
                {
                    progress.Skipped++;
                    continue;
                }

                // Passes a null product id in the identifier. A missing signature gets a generated
                // one. An unknown region or category name throws ObjectNotFoundException out of
                // the loop, and rows created before it stay created.
                await distributorProductCommandHandler.HandleAsync(new DistributorProductCommand<DistributorProductCreateRequest>(new DistributorProductIdentifier(distributor.Id, null), new DistributorProductCreateRequest
                {
                    Name = row.Name,
                    Description = row.Description,
                    Signature = row.Signature ?? SignatureGenerator.Generate(),
                    RegionIds = IdsOf(row.RegionNames, distributor.Regions?.Select(r => (r.Id, r.Name)), "Region"),
                    CategoryIds = IdsOf(row.CategoryNames, distributor.Categories?.Select(c => (c.Id, c.Name)), "Category"),
                    ClientRestrictions = new ClientRestrictionsModel
                    {
                        GenderRestriction = row.Gender,
                        AgeRestriction = new AgeRestrictionModel { MinimumAllowedAge = row.MinAge, MaximumAllowedAge = row.MaxAge },
                    },
                    Archived = row.Archived,
                }), cancellationToken).ConfigureAwait(false);
                // Only the name joins its set, so a later row with the same name, case aside, is
                // skipped. legacyIds stays as loaded, so later rows are checked against the legacy
                // ids that existed before this run.
                names.Add(row.Name);
                progress.Added++;
            }

            return progress;
        }

        /// <summary>
        /// A null Request throws NullReferenceException when Reason is read; the same applies to
        /// terminate below.
        /// </summary>
        public Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default) =>
            distributorProductImportOrchestrationRepository.RewindAsync(command.Identifier, command.Request.Reason, cancellationToken);

        public Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default) =>
            distributorProductImportOrchestrationRepository.TerminateAsync(command.Identifier, command.Request.Reason, cancellationToken);

        /// <summary>
        /// Maps each name to the id of the first known entry with the same name, case aside. For
        /// example, ["north"] with known [("r1", "North")] gives ["r1"]. Null names give null. A
        /// name with no match, or a null known list, throws ObjectNotFoundException. ToList makes
        /// that throw happen here, before the create command is sent.
        /// </summary>
        private static IEnumerable<string> IdsOf(IEnumerable<string> names, IEnumerable<(string Id, string Name)> known, string kind) =>
            names?.Select(n => known?.FirstOrDefault(k => string.Equals(k.Name, n, StringComparison.OrdinalIgnoreCase)).Id
                ?? throw new ObjectNotFoundException($"{kind} {n} was not found.")).ToList();
    }
}

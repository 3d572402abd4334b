/*
 * Turns create and change commands into stored dosage intervals. Both paths use the reader to
 * check that no other interval already has the requested name. They then build or update a
 * DosageIntervalAggregate and hand it to the repository, whose returned model becomes the result.
 * Creation also takes a fresh id from the id generator and writes it into the command's
 * identifier.
 */
namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Commands
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Requests;
    using Aggregate;
    using Models;
    using Queries;
    using Infrastructure;
    using ZettaVision.CloudCore.Domain;
    using ZettaVision.CloudCore.Domain.Models;

    public class DosageIntervalCommandHandler : IDosageIntervalCommandHandler
    {
        private readonly IDosageIntervalRepository dosageIntervalRepository;
        private readonly IDosageIntervalReader dosageIntervalReader;
        private readonly IDosageIntervalIdGenerator dosageIntervalIdGenerator;

        public DosageIntervalCommandHandler(
            IDosageIntervalRepository dosageIntervalRepository,
            IDosageIntervalReader dosageIntervalReader,
            IDosageIntervalIdGenerator dosageIntervalIdGenerator)
        {
            this.dosageIntervalRepository = dosageIntervalRepository;
            this.dosageIntervalReader = dosageIntervalReader;
            this.dosageIntervalIdGenerator = dosageIntervalIdGenerator;
        }

        public async Task<DosageIntervalModel> HandleAsync(
            DosageIntervalCommand<DosageIntervalCreateRequest> command,
            CancellationToken cancellationToken = default)
        {
            // Only the create path checks for a null request before it reads Name.
            if (command.Request == null)
            {
                throw new System.ArgumentNullException(nameof(command.Request));
            }

            // The name is checked before an id is requested, so a rejected name never reaches
            // GetNextIdAsync.
            await this.ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            // The generated id overwrites any Id already on the incoming identifier.
            command.Identifier.Id = await this.dosageIntervalIdGenerator.GetNextIdAsync(cancellationToken).ConfigureAwait(false);

            var aggregate = new DosageIntervalAggregate(command.Identifier, command.Request);

            return await this.dosageIntervalRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        private async Task ValidateNameIsNotIsUseAsync(string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, "Name");

            // The query asks for at most one match, because a single hit is enough to reject the
            // name.
            var response = await this.dosageIntervalReader.HandleAsync(new Queries.DosageIntervalGetAllQuery()
            {
                Name = name,
                PageParameters = new PageParametersModel ()
                {
                    MaxItemCount = 1
                }
            }, cancellationToken).ConfigureAwait(false);

            // A null or empty Items list means the name is free.
            if (response.Items != null && response.Items.Any())
            {
                throw new System.InvalidOperationException("Name '" + name + "' is already in use");
            }
        }

        public async Task<DosageIntervalModel> HandleAsync(
            DosageIntervalCommand<DosageIntervalChangeRequest> command,
            CancellationToken cancellationToken = default)
        {
            var aggregate = await this.dosageIntervalRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));
            // Case is ignored here: renaming "Daily" to "daily" skips the uniqueness query, while
            // renaming "Daily" to "Weekly" runs it.
            if (aggregate.Aggregate.Name.ToLowerInvariant() != command.Request.Name.ToLowerInvariant())
            {
                await this.ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            // The aggregate's setters validate TimesPerDay before UpdateAsync persists the loaded
            // aggregate together with the request.
            aggregate.Aggregate.Apply(command.Request);
            return await this.dosageIntervalRepository.UpdateAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }
    }
}

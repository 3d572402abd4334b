/*
 * Runs commands against scan aggregates, and most handlers follow one pattern: validate the
 * identifier parts, load the aggregate with its metadata from the scan repository, apply a
 * request, save, and add calculated properties to the returned model. Voice handling is split in
 * two. The upload handler keeps the raw wave bytes in a separate wave repository and can enqueue a
 * run command that carries the ETag from its save. The run handler later loads that wave, converts
 * it to a fast Fourier transform, saves the transform on the aggregate and deletes the wave.
 * Updates are ETag-based, so a stale identifier surfaces as an optimistic concurrency failure.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.SparkScan.Aggregate;
using Bratalor.Insights.Cloud.Domain.SparkScan.CalculatedProperties;
using Bratalor.Insights.Cloud.Domain.SparkScan.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SparkScan.Infrastructure;
using Bratalor.Insights.Cloud.Domain.SparkScan.Models;
using Bratalor.Insights.Cloud.Domain.SparkScan.Queries;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Run.Models;

namespace Bratalor.Insights.Cloud.Domain.SparkScan.Commands
{
    public class SparkScanCommandHandler : ISparkScanCommandHandler
    {
        private readonly ISparkScanQueryHandler sparkScanQueryHandler;
        private readonly IClientReader clientReader;
        /// <summary>
        /// Holds raw voice wave bytes apart from the aggregate, keyed by scan identifier.
        /// </summary>
        private readonly ISparkScanVoiceWaveRepository scanVoiceWaveRepository;
        /// <summary>
        /// Queues commands for later execution; used here to schedule the voice run after an
        /// upload.
        /// </summary>
        private readonly ISparkScanCommandEnqueuer sparkScanCommandEnqueuer;
        private readonly ISparkScanAudioToFastFourierTransformConverter scanAudioToFastFourierTransformConverter;
        private readonly ISparkScanRepository sparkScanRepository;

        public SparkScanCommandHandler(
            ISparkScanRepository sparkScanRepository,
            ISparkScanAudioToFastFourierTransformConverter scanAudioToFastFourierTransformConverter,
            ISparkScanQueryHandler sparkScanQueryHandler,
            IClientReader clientReader,
            ISparkScanVoiceWaveRepository scanVoiceWaveRepository,
            ISparkScanCommandEnqueuer sparkScanCommandEnqueuer)
        {
            this.sparkScanRepository = sparkScanRepository;
            this.scanAudioToFastFourierTransformConverter = scanAudioToFastFourierTransformConverter;
            this.sparkScanQueryHandler = sparkScanQueryHandler;
            this.clientReader = clientReader;
            this.scanVoiceWaveRepository = scanVoiceWaveRepository;
            this.sparkScanCommandEnqueuer = sparkScanCommandEnqueuer;
        }

        /// <summary>
        /// Creates a scan under a client. It checks the client first, then loops: it asks for the
        /// next id, builds the aggregate and inserts it, retrying when the id is already taken.
        /// </summary>
        public async Task<SparkScanModel> HandleAsync(
            SparkScanCommand<SparkScanCreateRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.ClientId, "ClientId");
            // The lookup result is discarded; it is awaited only so that any failure it raises
            // stops creation before an id is allocated.
            await this.clientReader.HandleAsync(new ClientGetByIdQuery
            {
                AccountId = command.Identifier.AccountId,
                Id = command.Identifier.ClientId
            }, cancellationToken).ConfigureAwait(false);


            // Retry loop for id collisions. Another create can take the same next id between the
            // query and the insert, which appears as ObjectAlreadyExistsException.
            var insertTries = 0;
            while (true)
            {
                try
                {
                    var identifier = command.Identifier;
                    var id = await this.sparkScanQueryHandler.HandleAsync(new SparkScanGetNextIdQuery
                    {
                        AccountId = command.Identifier.AccountId,
                        ClientId = command.Identifier.ClientId
                    }, cancellationToken).ConfigureAwait(false);
                    // identifier is the same object as command.Identifier, so this writes the id
                    // into the command, and the aggregate constructor below sees it.
                    identifier.Id = id;

                    var newAggregate = new SparkScanAggregate(command.Identifier, command.Request);

                    var sparkScanModel =
                        await this.sparkScanRepository.InsertAsync(newAggregate, command.CreatedByUserId,
                            cancellationToken: cancellationToken).ConfigureAwait(false);

                    SparkScanPropertyCalculator.AddProperties(sparkScanModel);
                    return sparkScanModel;
                }
                catch (ObjectAlreadyExistsException _)
                {
                    // With a limit of 5, the first four collisions each wait 0.5 s and retry, and
                    // the fifth rethrows, so there are at most five inserts and about 2 s of
                    // waiting.
                    insertTries++;
                    if (insertTries >= 5)
                        throw;
                    // The delay honours the token, so cancellation during a retry wait throws
                    // instead of retrying.
                    await Task.Delay(TimeSpan.FromSeconds(0.5), cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Processes an uploaded voice. It marks processing as run and saves, reloads with the new
        /// ETag, converts the stored wave to a transform, saves again, then deletes the wave. Other
        /// failures are recorded on the aggregate or rethrown.
        /// </summary>
        public async Task HandleAsync(
            SparkScanCommand<SparkScanVoiceProcessInfoRunRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.ClientId, "ClientId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            // OptimisticConcurrencyException from any step is swallowed here or in the inner
            // catch, so a run whose ETag no longer matches ends without recording an error.
            try
            {
                var aggregateWithMetadataWithoutVoice = await sparkScanRepository
                    .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
                SparkScanModel model = null;
                try
                {
                    // A fresh request instance is applied, not command.Request, and the first save
                    // commits it before the conversion begins.
                    aggregateWithMetadataWithoutVoice.Aggregate.Apply(new SparkScanVoiceProcessInfoRunRequest());
                    model = await sparkScanRepository
                            .UpdateAsync(aggregateWithMetadataWithoutVoice, command.CreatedByUserId,
                                cancellationToken: cancellationToken).ConfigureAwait(false);
                    // Reloads with the ETag returned by the first save, so the second update is
                    // checked against the state just written.
                    var aggregateWithMetadataWithMetadata = await sparkScanRepository
                        .LoadAsync(new SparkScanIdentifier(model.AccountId, model.ClientId, model.Id, model.ETag),
                            cancellationToken).ConfigureAwait(false);
                    var wave = await scanVoiceWaveRepository.GetAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
                    var waveAsStream = new MemoryStream(wave);
                    // The converter takes the whole wave as a stream and returns the transform
                    // stored on the voice below.
                    var fft = scanAudioToFastFourierTransformConverter.Convert(waveAsStream);
                    aggregateWithMetadataWithMetadata.Aggregate.Apply(new SparkScanVoiceSetFastFourierTransformRequest{FastFourierTransform = fft});
                    model = await sparkScanRepository
                        .UpdateAsync(aggregateWithMetadataWithMetadata, command.CreatedByUserId,
                            cancellationToken: cancellationToken).ConfigureAwait(false);
                    // The wave is deleted only after the transform is saved, so a failure at any
                    // earlier step leaves it in place.
                    await scanVoiceWaveRepository.DeleteIfExistsAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
                }
                catch (OptimisticConcurrencyException _)
                {
                    //Ignore
                }
                catch (Exception exception)
                {
                    // If the first save succeeded, model holds its ETag and the reload uses it;
                    // otherwise the original identifier is used. For example, when conversion
                    // throws, model is set and the newer ETag applies.
                    var commandIdentifier = model == null ? command.Identifier : new SparkScanIdentifier(model.AccountId, model.ClientId, model.Id, model.ETag);
                    var aggregateWithMetadataWithoutVoice2 = await sparkScanRepository
                        .LoadAsync(commandIdentifier, cancellationToken).ConfigureAwait(false);
                    // The error is recorded only while processing is New or Running. With no
                    // voice, no process info or any other state, the original exception is
                    // rethrown unchanged.
                    if (aggregateWithMetadataWithoutVoice2.Aggregate.Voice?.ProcessInfo == null
                        || (aggregateWithMetadataWithoutVoice2.Aggregate.Voice.ProcessInfo.State != RunStateEnum.New 
                        && aggregateWithMetadataWithoutVoice2.Aggregate.Voice.ProcessInfo.State != RunStateEnum.Running))
                        throw;
                    aggregateWithMetadataWithoutVoice2.Aggregate.Apply(new SparkScanVoiceProcessInfoErrorRequest { Error = exception.ToString() });
                    await sparkScanRepository
                        .UpdateAsync(aggregateWithMetadataWithoutVoice2, command.CreatedByUserId,
                            cancellationToken: cancellationToken).ConfigureAwait(false);
                }
            }
            catch (OptimisticConcurrencyException _)
            {
                //Ignore
            }

        }

        /// <summary>
        /// Stores an uploaded voice. It ensures a voice exists, applies a process-info create
        /// request, copies the file to bytes, writes them to the wave repository, saves the
        /// aggregate and can enqueue a run.
        /// </summary>
        public async Task<SparkScanModel> HandleAsync(
            SparkScanCommand<SparkScanUploadVoiceRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.ClientId, "ClientId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            var aggregateWithMetadata = await this.sparkScanRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // A voice is created only once; later uploads reuse it and only apply another
            // process-info create request.
            if (aggregateWithMetadata.Aggregate.Voice == null)
            {
                aggregateWithMetadata.Aggregate.Apply(new SparkScanCreateVoiceRequest());
            }
            aggregateWithMetadata.Aggregate.Apply(new SparkScanVoiceProcessInfoCreateRequest());

            byte[] wave;
            using (var stream = new MemoryStream())
            {
                // CopyTo reads from the stream's current position to its end, so the caller must
                // supply it positioned at the start.
                command.Request.File.Stream.CopyTo(stream);
                wave = stream.ToArray();
            }
            // The wave bytes are written before the aggregate update, so if that update fails the
            // bytes stay stored under this identifier.
            await scanVoiceWaveRepository.InsertAsync(command.Identifier, wave, cancellationToken).ConfigureAwait(false);

            var model = await this.sparkScanRepository
                .UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            // The enqueued run command carries the ETag returned by this save, and the run handler
            // requires an ETag.
            if (command.Request.Enqueue)
            {
                var commandProcess = new SparkScanCommand<SparkScanVoiceProcessInfoRunRequest>(new SparkScanIdentifier(model.AccountId, model.ClientId, model.Id, model.ETag), new SparkScanVoiceProcessInfoRunRequest(), command.CreatedByUserId);

                await this.sparkScanCommandEnqueuer.EnqueueAsync(commandProcess, cancellationToken).ConfigureAwait(false);
            }

            SparkScanPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Applies the verified request to the loaded aggregate as given, saves it against the
        /// supplied ETag, and returns the model with calculated properties.
        /// </summary>
        public async Task<SparkScanModel> HandleAsync(
            SparkScanCommand<SparkScanVoiceVerifiedRequest> command,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.ClientId, "ClientId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            var aggregateWithMetadata = await this.sparkScanRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.sparkScanRepository
                .UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            SparkScanPropertyCalculator.AddProperties(model);
            return model;
        }

        /// <summary>
        /// Follows the same load, apply, save and enrich sequence as the verified handler, applying
        /// the click timestamps request unchanged.
        /// </summary>
        public async Task<SparkScanModel> HandleAsync(
           SparkScanCommand<SparkScanChangeClickTimestampsRequest> command,
           CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");
            RequiredStringValidator.Validate(command.Identifier.AccountId, "AccountId");
            RequiredStringValidator.Validate(command.Identifier.ClientId, "ClientId");
            RequiredStringValidator.Validate(command.Identifier.Id, "Id");
            var aggregateWithMetadata = await this.sparkScanRepository
                .LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            aggregateWithMetadata.Aggregate.Apply(command.Request);

            var model = await this.sparkScanRepository
                .UpdateAsync(aggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken).ConfigureAwait(false);

            SparkScanPropertyCalculator.AddProperties(model);
            return model;
        }
    }
}

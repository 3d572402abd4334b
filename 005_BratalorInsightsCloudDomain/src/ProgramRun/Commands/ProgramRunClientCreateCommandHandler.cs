/*
 * Creates a new adult client and links it to an existing program run that has no client yet.
 * HandleAsync loads the general program run and checks that it has no client, that a date of birth
 * is given and that the age is at least 18. It then calls CreateClientAsync, which normalizes and
 * checks the contact details, generates an id and inserts the client. The client is set on the
 * program-specific run chosen by ProgramId, and only then is its id applied to the general run and
 * saved. The response holds the stored client, the updated run and a client token.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Commands;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Exceptions;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Common.Validators;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.CompassProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Infrastructure;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Commands
{
    public class ProgramRunClientCreateCommandHandler
    {
        private readonly IProgramRunRepository programRunRepository;
        private readonly IClientRepository clientRepository;
        private readonly IPhoneValidator phoneValidator;
        private readonly IClientIdGenerator clientIdGenerator;
        private readonly StreetAddressValidator streetAddressValidator;
        private readonly IClientQueryHandler clientQueryHandler;
        /// <summary>
        /// SetClientOnSpecificProgramRunAsync picks one of the four program-specific repositories
        /// below from the run's ProgramId. Each repository stores its own aggregate with its own
        /// ClientId, separate from the general program run.
        /// </summary>
        private readonly IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository;
        private readonly IMethylationProgramRunRepository methylationProgramRunRepository;
        private readonly IBasicFoodProgramRunRepository basicFoodProgramRunRepository;
        private readonly ICompassProgramRunRepository compassProgramRunRepository;
        /// <summary>
        /// ClientTokenSalt is the only value read from this configuration, and it is used when
        /// computing the client token in the response.
        /// </summary>
        private readonly ICustomerPortalConfiguration customerPortalConfiguration;

        public ProgramRunClientCreateCommandHandler(
            IProgramRunRepository programRunRepository,
            IClientRepository clientRepository,
            IPhoneValidator phoneValidator,
            IClientIdGenerator clientIdGenerator,
            StreetAddressValidator streetAddressValidator,
            IClientQueryHandler clientQueryHandler,
            IAdvancedFoodProgramRunRepository advancedFoodProgramRunRepository,
            IMethylationProgramRunRepository methylationProgramRunRepository,
            IBasicFoodProgramRunRepository basicFoodProgramRunRepository,
            ICompassProgramRunRepository compassProgramRunRepository,
            ICustomerPortalConfiguration customerPortalConfiguration)
        {
            this.programRunRepository = programRunRepository;
            this.clientRepository = clientRepository;
            this.phoneValidator = phoneValidator;
            this.clientIdGenerator = clientIdGenerator;
            this.streetAddressValidator = streetAddressValidator;
            this.clientQueryHandler = clientQueryHandler;
            this.advancedFoodProgramRunRepository = advancedFoodProgramRunRepository;
            this.methylationProgramRunRepository = methylationProgramRunRepository;
            this.basicFoodProgramRunRepository = basicFoodProgramRunRepository;
            this.compassProgramRunRepository = compassProgramRunRepository;
            this.customerPortalConfiguration = customerPortalConfiguration;
        }

        /// <summary>
        /// Every check that can reject the command runs before CreateClientAsync: missing request,
        /// empty ETag, a run that already has a client, missing date of birth and age under 18. A
        /// rejected command therefore never inserts a client.
        /// </summary>
        public async Task<ProgramRunCreateClientResponseModel> HandleAsync(ProgramRunCommand<ProgramRunCreateClientRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
                throw new ArgumentNullException(nameof(command.Request));
            // The identifier's ETag must be non-empty before the aggregate is loaded with that
            // identifier.
            RequiredStringValidator.Validate(command.Identifier.ETag, nameof(command.Identifier.ETag));

            var programRunAggregateWithMetadata = await programRunRepository
                .LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(false);

            // A program run can be given a client only once, so a run that already holds a
            // ClientId is rejected here, before any client exists.
            if (programRunAggregateWithMetadata.Aggregate.ClientId != null)
                throw new InvalidOperationException("Program Run Client Id must be null.");


            if (command?.Request?.PersonInfo?.DateOfBirth == null)
                throw new ArgumentException("DateOfBirth cannot be null");

            // Example: a date of birth that gives an age of 17 throws, while an age of exactly 18
            // passes, because only values below 18 are rejected.
            var age = AgeCalculator.GetAge(command.Request.PersonInfo.DateOfBirth);
            if (age < 18)
                throw new InvalidOperationException("Must be 18 years or older for non-child clients.");

            // The client is created under the account id from the command's identifier, and the
            // command's user is recorded as its creator.
            var client = await CreateClientAsync(command.Identifier.AccountId, command.Request, command.CreatedByUserId)
                .ConfigureAwait(false);


            // The program-specific run is updated before the general run, using the account id, id
            // and ProgramId read from the loaded aggregate. If this step throws, the general run
            // is not updated.
            await SetClientOnSpecificProgramRunAsync(
                    programRunAggregateWithMetadata.Aggregate.AccountId,
                    programRunAggregateWithMetadata.Aggregate.Id,
                    programRunAggregateWithMetadata.Aggregate.ProgramId,
                    client,
                    command.CreatedByUserId,
                    cancellationToken)
                .ConfigureAwait(false);

            // This records the new client id on the in-memory aggregate; the change is persisted
            // by UpdateAsync below.
            programRunAggregateWithMetadata.Aggregate.Apply(new ProgramRunCreateClientForAggregateRequest { ClientId = client.Id });

            var programRun = await programRunRepository.UpdateAsync(programRunAggregateWithMetadata, command.CreatedByUserId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);


            return
                new ProgramRunCreateClientResponseModel
                {
                    Client = client,
                    ProgramRun = programRun,
                    ClientToken = new Client.Models.ClientClientTokenModel { ClientToken = Bratalor.Insights.Cloud.Domain.Client.ClientTokenCalculator.Calculate(client.AccountId, client.Id, customerPortalConfiguration.ClientTokenSalt) }
                };
        }

        /// <summary>
        /// Builds one request holding the client id and a context mapped from the client, then
        /// hands it to the helper that matches programId. All three ids must be non-empty and
        /// client must be non-null before anything is loaded.
        /// </summary>
        private async Task SetClientOnSpecificProgramRunAsync(
            string accountId,
            string id,
            string programId,
            ClientModel client,
            string userId,
            CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(accountId, nameof(accountId));
            RequiredStringValidator.Validate(id, nameof(id));
            RequiredStringValidator.Validate(programId, nameof(programId));
            if (client == null)
                throw new ArgumentNullException(nameof(client));

            var request = new ProgramRunCreateClientForSpecificAggregateRequest
            {
                ClientId = client.Id,
                ClientContext = Client.ClientContextMapper.Map(client)
            };

            // A C# string switch matches exactly and is case-sensitive, so "Compass" or "compass "
            // falls to default and throws ArgumentOutOfRangeException. A new program type needs
            // its own case and repository here.
            switch (programId)
            {
                case "advancedfood":
                    await SetClientOnAdvancedFoodProgramRunAsync(accountId, id, request, userId, cancellationToken).ConfigureAwait(false);
                    break;
                case "methylation":
                    await SetClientOnMethylationProgramRunAsync(accountId, id, request, userId, cancellationToken).ConfigureAwait(false);
                    break;
                case "basicfood":
                    await SetClientOnBasicFoodProgramRunAsync(accountId, id, request, userId, cancellationToken).ConfigureAwait(false);
                    break;
                case "compass":
                    await SetClientOnCompassProgramRunAsync(accountId, id, request, userId, cancellationToken).ConfigureAwait(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(programId), programId, null);
            }
        }

        /// <summary>
        /// Loads the methylation run with the same account id and id as the general run, applies
        /// the request and saves it. If the run already holds this client id, it returns without
        /// writing, so repeating the call with the same client changes nothing.
        /// </summary>
        private async Task SetClientOnMethylationProgramRunAsync(
            string accountId,
            string id,
            ProgramRunCreateClientForSpecificAggregateRequest request,
            string userId,
            CancellationToken cancellationToken = default)
        {
            var methylationProgramRunAggregateWithMetadata = await methylationProgramRunRepository
                .LoadAsync(new MethylationProgramRunIdentifier(accountId, id), cancellationToken)
                .ConfigureAwait(false);

            if (methylationProgramRunAggregateWithMetadata.Aggregate.ClientId == request.ClientId)
                    return;

            methylationProgramRunAggregateWithMetadata.Aggregate.Apply(request);

            await methylationProgramRunRepository.UpdateAsync(methylationProgramRunAggregateWithMetadata, userId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Same load, compare, apply and save steps as the methylation helper, run against the
        /// advanced food repository.
        /// </summary>
        private async Task SetClientOnAdvancedFoodProgramRunAsync(
            string accountId,
            string id,
            ProgramRunCreateClientForSpecificAggregateRequest request,
            string userId,
            CancellationToken cancellationToken = default)
        {
            var advancedFoodProgramRunAggregateWithMetadata = await advancedFoodProgramRunRepository
                .LoadAsync(new AdvancedFoodProgramRunIdentifier(accountId, id), cancellationToken)
                .ConfigureAwait(false);

            if (advancedFoodProgramRunAggregateWithMetadata.Aggregate.ClientId == request.ClientId)
                return;

            advancedFoodProgramRunAggregateWithMetadata.Aggregate.Apply(request);

            await advancedFoodProgramRunRepository.UpdateAsync(advancedFoodProgramRunAggregateWithMetadata, userId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Same load, compare, apply and save steps as the methylation helper, run against the
        /// basic food repository.
        /// </summary>
        private async Task SetClientOnBasicFoodProgramRunAsync(
            string accountId,
            string id,
            ProgramRunCreateClientForSpecificAggregateRequest request,
            string userId,
            CancellationToken cancellationToken = default)
        {
            var basicFoodProgramRunAggregateWithMetadata = await basicFoodProgramRunRepository
                .LoadAsync(new BasicFoodProgramRunIdentifier(accountId, id), cancellationToken)
                .ConfigureAwait(false);

            if (basicFoodProgramRunAggregateWithMetadata.Aggregate.ClientId == request.ClientId)
                return;

            basicFoodProgramRunAggregateWithMetadata.Aggregate.Apply(request);

            await basicFoodProgramRunRepository.UpdateAsync(basicFoodProgramRunAggregateWithMetadata, userId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Same load, compare, apply and save steps as the methylation helper, run against the
        /// compass repository.
        /// </summary>
        private async Task SetClientOnCompassProgramRunAsync(
            string accountId,
            string id,
            ProgramRunCreateClientForSpecificAggregateRequest request,
            string userId,
            CancellationToken cancellationToken = default)
        {
            var compassProgramRunAggregateWithMetadata = await compassProgramRunRepository
                .LoadAsync(new CompassProgramRunIdentifier(accountId, id), cancellationToken)
                .ConfigureAwait(false);

            if (compassProgramRunAggregateWithMetadata.Aggregate.ClientId == request.ClientId)
                return;

            compassProgramRunAggregateWithMetadata.Aggregate.Apply(request);

            await compassProgramRunRepository.UpdateAsync(compassProgramRunAggregateWithMetadata, userId, cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Email and phone are overwritten on the request with their normalized forms, so those
        /// forms are what the new client is built from. The email is normalized before the
        /// uniqueness check so that duplicates are compared in normalized form. A client id is
        /// drawn only after every check has passed; then the aggregate is built and inserted, and
        /// the stored client model is returned.
        /// </summary>
        private async Task<ClientModel> CreateClientAsync(string accountId, ProgramRunCreateClientRequest request, string createdByUserId, CancellationToken cancellationToken = default)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            RequiredStringValidator.Validate(accountId, nameof(accountId));

            // Each contact field is optional: a null ContactInfo or a null field skips that
            // field's step.
            if (request.ContactInfo?.Email != null)
            {
                request.ContactInfo.Email = EmailValidator.NormalizeAndValidate(request.ContactInfo.Email, nameof(request.ContactInfo.Email));
                await ValidateUniqueClientEmailAsync(accountId, request.ContactInfo.Email, cancellationToken).ConfigureAwait(false);
            }

            if (request.ContactInfo?.Phone != null)
            {
                // Replaces the phone with the E.164 form returned by the validator.
                request.ContactInfo.Phone = phoneValidator.NormalizeAndValidateE164(request.ContactInfo.Phone);
            }

            if (request.ContactInfo?.Address != null)
            {
                await streetAddressValidator.NormalizeAndValidateAsync(request.ContactInfo?.Address, cancellationToken)
                    .ConfigureAwait(false);
            }

            // The id comes from a per-account generator, so it is requested with the account id.
            var id = await clientIdGenerator.GetNextIdAsync(accountId, cancellationToken).ConfigureAwait(false);

            var createRequest = new ClientCreateRequest
            {
                ContactInfo = request.ContactInfo,
                PersonInfo = request.PersonInfo 
            };
            var aggregate = new Client.Aggregate.ClientAggregate(new ClientIdentifier(accountId, id), createRequest);

            return await clientRepository
                .InsertAsync(aggregate, createRequest, createdByUserId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up every client in the account with this email, without paging, and throws
        /// ClientEmailAlreadyExistsInAccountException if any is returned. A null or empty Items
        /// list counts as no match.
        /// </summary>
        private async Task ValidateUniqueClientEmailAsync(string accountId, string email, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(email, nameof(email));
            RequiredStringValidator.Validate(accountId, nameof(accountId));

            var results = await clientQueryHandler
                .HandleAsync(new ClientGetAllQuery { AccountId = accountId, Email = email, Paged = false }, cancellationToken)
                .ConfigureAwait(false);

            if (results.Items != null && results.Items.Any())
                throw new ClientEmailAlreadyExistsInAccountException($"Client with email {email} in account {accountId} already exist.");
        }
    }
}

/*
 * Runs the three write commands for question options: create and add both require a request,
 * reject a name another option already uses, build a new aggregate and insert it through the
 * repository, while change loads the stored aggregate, applies the new name and archived flag, and
 * writes it back. Create assigns a fresh id, whereas add takes the id the caller supplies. The
 * name check goes through the reader rather than the repository, using a one-item query filtered
 * by name. Each insert or update passes the request and the command's user id along with the
 * aggregate, and the model the repository returns is the handler's result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Aggregate;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Commands
{
    /// <summary>
    /// Handler for QuestionOption commands
    /// </summary>
    public class QuestionOptionCommandHandler : IQuestionOptionCommandHandler
    {
        /// <summary>
        /// Inserts, loads and updates aggregates; every model this handler returns comes from here.
        /// </summary>
        private readonly IQuestionOptionRepository questionOptionRepository;
        /// <summary>
        /// Used only for the name-in-use lookup.
        /// </summary>
        private readonly IQuestionOptionReader questionOptionReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionCommandHandler"/> class.
        /// </summary>
        /// <param name="questionOptionRepository">The QuestionOption repository</param>
        /// <param name="questionOptionReader">The QuestionOption reader</param>
        public QuestionOptionCommandHandler(IQuestionOptionRepository questionOptionRepository, IQuestionOptionReader questionOptionReader)
        {
            this.questionOptionRepository = questionOptionRepository;
            this.questionOptionReader = questionOptionReader;
        }

        /// <summary>
        /// Create QuestionOption
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation</returns>
        public async Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionCreateRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The name is checked before any id is assigned, so a rejected name leaves the
            // command's identifier untouched.
            await this.ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Overwrites whatever id the caller put on the identifier; because the identifier
            // object itself is changed, the caller's command holds the new id after the call.
            command.Identifier.Id = GuidId.GetNewId();

            var aggregate = new QuestionOptionAggregate(command.Identifier, command.Request);

            return await this.questionOptionRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Throws through the validator when the name is null or empty, or with
        /// InvalidOperationException when the reader returns at least one existing option with that
        /// name; otherwise it completes without a value.
        /// </summary>
        private async Task ValidateNameIsNotIsUseAsync(string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            RequiredStringValidator.Validate(name, nameof(QuestionOptionModel.Name));

            // A maximum of one item is enough because only whether any match exists matters, not
            // how many there are.
            var response = await this.questionOptionReader.HandleAsync(new QuestionOptionGetAllQuery
            {
                Name = name,
                PageParameters = new PageParametersModel
                {
                    MaxItemCount = 1,
                }
            }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            if (response.Items != null && response.Items.Any())
            {
                throw new InvalidOperationException($"Name '{name}' is already in use");
            }
        }

        /// <summary>
        /// Add QuestionOption by id
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation</returns>
        public async Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionAddRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // Unlike create, the id comes from the caller and must be a non-empty string; this is
            // checked before the reader is queried, so a missing id fails without a lookup.
            RequiredStringValidator.Validate(command.Identifier.Id, nameof(command.Identifier.Id));

            await this.ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            var aggregate = new QuestionOptionAggregate(command.Identifier, command.Request);

            return await this.questionOptionRepository.InsertAsync(aggregate, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Modify QuestionOption by id
        /// </summary>
        /// <param name="command">The command</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task object representing the result of the asynchronous operation</returns>
        public async Task<QuestionOptionModel> HandleAsync(QuestionOptionCommand<QuestionOptionChangeRequest> command, CancellationToken cancellationToken = default(CancellationToken))
        {
            var aggregateWithMetadata = await this.questionOptionRepository.LoadAsync(command.Identifier, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Validated here so the lower-casing below cannot run on a null name.
            RequiredStringValidator.Validate(command.Request.Name, nameof(command.Request.Name));

            // The uniqueness check runs only when the name changes by more than letter case:
            // renaming "Yes" to "YES" skips it, while "Yes" to "No" queries the reader, so an
            // unchanged name never clashes with its own record.
            if (aggregateWithMetadata.Aggregate.Name.ToLowerInvariant() != command.Request.Name.ToLowerInvariant())
            {
                await this.ValidateNameIsNotIsUseAsync(command.Request.Name, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);
            }

            // Sets both Name and Archived from the request; the aggregate's Name setter validates
            // the name again.
            aggregateWithMetadata.Aggregate.Apply(command.Request);

            // Passes the loaded aggregate together with its metadata rather than a new aggregate,
            // so the update carries what the load returned.
            return await this.questionOptionRepository.UpdateAsync(aggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}

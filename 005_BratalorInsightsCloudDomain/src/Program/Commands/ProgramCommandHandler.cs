/*
 * Carries out the three program commands (add, change name and description, change questionnaire
 * ids) by checking the request against existing data and then writing through the repository. Add
 * checks that the name is unused and that every questionnaire id exists, then builds a new
 * aggregate and inserts it. The two change handlers require an ETag, load the stored aggregate,
 * check the request, apply it and update. Name uniqueness is checked by paging through all
 * programs via the program query handler. Questionnaire ids are checked with a single
 * questionnaire query. Each handler returns the ProgramModel that the repository gives back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Program.Aggregate;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Program.Infrastructure;
using Bratalor.Insights.Cloud.Domain.Program.Models;
using Bratalor.Insights.Cloud.Domain.Program.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;

namespace Bratalor.Insights.Cloud.Domain.Program.Commands
{
    public class ProgramCommandHandler : IProgramCommandHandler
    {
        private readonly IProgramRepository programRepository;
        private readonly IProgramQueryHandler programQueryHandler;
        private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;

        public ProgramCommandHandler(IProgramRepository programRepository,
                                        IProgramQueryHandler programQueryHandler,
		                                IQuestionnaireQueryHandler questionnaireQueryHandler)
        {
            this.programRepository = programRepository;
            this.programQueryHandler = programQueryHandler;
            this.questionnaireQueryHandler = questionnaireQueryHandler;
        }

        public async Task<ProgramModel> HandleAsync(ProgramCommand<ProgramAddRequest> command, CancellationToken cancellationToken = default)
        {
            // Every later step reads fields of the request, so a missing request is rejected
            // before any query or load runs.
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }
            
            // Runs before the aggregate is built, so a duplicate name fails with
            // ObjectAlreadyExistsException and nothing is inserted.
            await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);

            // A null or empty QuestionnaireIds list passes this check, and the aggregate then
            // stores it as null.
            await ValidateQuestionnaireIdsAsync(command.Request.QuestionnaireIds, cancellationToken).ConfigureAwait(false);

            var programAggregate = new ProgramAggregate(command.Identifier, command.Request);

            return await programRepository.InsertAsync(programAggregate, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ProgramModel> HandleAsync(ProgramCommand<ProgramChangeRequest> command, CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            // The ETag is part of the identifier handed to LoadAsync, and this handler refuses to
            // proceed without one.
            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var programAggregateWithMetadata = await programRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);

            // The uniqueness check runs only when the name really changes, compared
            // case-insensitively. For example, renaming a stored "Alpha" to "alpha" skips the
            // check. If the check ran, it would find the program's own lowercased name in the set
            // and throw.
            if (!string.Equals(command.Request.Name, programAggregateWithMetadata.Aggregate.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                await ValidateNameIsNotInUseAsync(command.Request.Name, cancellationToken).ConfigureAwait(false);
            }

            programAggregateWithMetadata.Aggregate.Apply(command.Request);

            return await programRepository.UpdateAsync(programAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        public async Task<ProgramModel> HandleAsync(ProgramCommand<ProgramChangeQuestionnaireIdsRequest> command,
            CancellationToken cancellationToken = default)
        {
            if (command.Request == null)
            {
                throw new ArgumentNullException(nameof(command.Request));
            }

            RequiredStringValidator.Validate(command.Identifier.ETag, "ETag");

            var programAggregateWithMetadata = await programRepository.LoadAsync(command.Identifier, cancellationToken).ConfigureAwait(false);
            
            // Uses the same uniqueness and existence checks as add. An empty list passes here and
            // clears the program's ids, because the aggregate setter stores it as null.
            await ValidateQuestionnaireIdsAsync(command.Request.QuestionnaireIds, cancellationToken).ConfigureAwait(false);
            
            programAggregateWithMetadata.Aggregate.Apply(command.Request);
            return await programRepository.UpdateAsync(programAggregateWithMetadata, command.Request, command.CreatedByUserId, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Lowercases every existing program name into a set and throws
        /// ObjectAlreadyExistsException if the lowercased candidate is in it. For example, an
        /// existing "Onboarding" blocks "ONBOARDING". All pages of programs are read on every call,
        /// so the cost grows with the number of programs.
        /// </summary>
        private async Task ValidateNameIsNotInUseAsync(string name, CancellationToken cancellationToken = default)
        {
            RequiredStringValidator.Validate(name, nameof(name));

            var programs = await GetAllAsync(cancellationToken).ConfigureAwait(false);

            var nameHashSet = new HashSet<string>();
            if (programs != null)
            {
                nameHashSet.UnionWith(programs.Select(p => p.Name.ToLowerInvariant()));
            }

            if (nameHashSet.Contains(name.ToLowerInvariant()))
            {
                throw new ObjectAlreadyExistsException($"Name {name} is already in use");
            }
        }

        /// <summary>
        /// Follows continuation tokens until a page comes back with a null token, collecting each
        /// page's items. A page with null or no items adds nothing but still moves the loop on.
        /// </summary>
        private async Task<IEnumerable<ProgramModel>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            var programs = new List<ProgramModel>();

            string continuationToken = null;
            while (true)
            {
                // Language is left unset, so the query handler skips translation, and names are
                // compared in their stored form.
                var allProgramsPage = await programQueryHandler.HandleAsync(new ProgramGetAllQuery
                {
                    PageParameters = new PageParametersModel
                    {
                        ContinuationToken = continuationToken
                    }
                }, cancellationToken).ConfigureAwait(false);

                if (allProgramsPage.Items != null && allProgramsPage.Items.Any())
                {
                    programs.AddRange(allProgramsPage.Items);
                }
                if (allProgramsPage.ContinuationToken == null)
                {
                    break;
                }
                continuationToken = allProgramsPage.ContinuationToken;
            }

            return programs;
        }

        /// <summary>
        /// A null or empty list means there is nothing to check. Duplicates throw
        /// InvalidOperationException before any query; for example, {"q1","q1"} counts 2 items
        /// against 1 distinct. Otherwise each requested id must be a key among the fetched
        /// questionnaires, and ObjectNotFoundException names the first missing id in request order.
        /// </summary>
        private async Task ValidateQuestionnaireIdsAsync(IEnumerable<string> questionnaireIds, CancellationToken cancellationToken = default)
        {
	       if (questionnaireIds == null || !questionnaireIds.Any())
	       {
		      return;
	       }

	       if (questionnaireIds.Count() != questionnaireIds.Distinct().Count())
	       {
		      throw new InvalidOperationException("questionnaireIds must be unique");
	       }

	       var existingQuestionnaires = await GetAllQuestionnairesAsync(questionnaireIds, cancellationToken).ConfigureAwait(false);

	       // ToDictionary throws ArgumentException if the fetched questionnaires contain the same
	       // Id twice.
	       var existingQuestionnairesDictionary = 
		        existingQuestionnaires?
			             .ToDictionary(q => q.Id) ?? 
			             new Dictionary<string, QuestionnaireModel>();

	       foreach (var questionnaireId in questionnaireIds)
	       {
		        if (!existingQuestionnairesDictionary.ContainsKey(questionnaireId))
		        {
			        throw new ObjectNotFoundException($"Questionnaire {questionnaireId} not found");
		        }
	       }
        }

        /// <summary>
        /// Sends all requested ids in one QuestionnaireGetAllQuery and returns the items of that
        /// single result, or an empty list when the result has none.
        /// </summary>
        private async Task<IEnumerable<QuestionnaireModel>> GetAllQuestionnairesAsync(IEnumerable<string> questionnaireIds, CancellationToken cancellationToken = default)
        {
	       var questionnaires = new List<QuestionnaireModel>();

	       var allQuestionnairesPage = 
			      await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetAllQuery { Ids = questionnaireIds }, cancellationToken).ConfigureAwait(false);

		       if (allQuestionnairesPage.Items != null && allQuestionnairesPage.Items.Any())
		       {
			      questionnaires.AddRange(allQuestionnairesPage.Items);
		       }

	       return questionnaires;
        }
    }
}

/*
 * Answers questionnaire-result queries. The by-id, by-version and get-all queries go straight to
 * the result reader. The summaries query also requires an account id and filters the returned page
 * by blob modification time. The sample query builds an add request. It loads the client, derives
 * age and gender, fetches the questionnaire with details for that context, and then generates one
 * answer per question. Boolean answers are random, text answers are fresh GUIDs, and select
 * answers use the first option of the question's option group. Private helpers fetch questions,
 * options and option groups by id in fixed-size chunks, following continuation tokens until each
 * chunk is exhausted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.Question.Queries;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Queries;
using Bratalor.Insights.Cloud.Domain.Client.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Queries;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;

using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Infrastructure;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Queries
{
    public class QuestionnaireResultQueryHandler : IQuestionnaireResultQueryHandler
	{
		private readonly IQuestionnaireQueryHandler questionnaireQueryHandler;
		private readonly IQuestionQueryHandler questionQueryHandler;
		private readonly IQuestionOptionReader questionOptionReader;
		private readonly IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler;
		private readonly IClientReader clientReader;

		/// <summary>
		/// One Random instance is created per handler and reused by every boolean sample it
		/// generates.
		/// </summary>
		private readonly Random random;
        private readonly IQuestionnaireResultReader questionnaireResultReader;

		public QuestionnaireResultQueryHandler(IQuestionnaireResultReader questionnaireResultReader, IQuestionnaireQueryHandler questionnaireQueryHandler, IQuestionQueryHandler questionQueryHandler, IQuestionOptionReader questionOptionReader, IQuestionOptionGroupQueryHandler questionOptionGroupQueryHandler, IClientReader clientReader)
		{
            this.questionnaireQueryHandler = questionnaireQueryHandler;
            this.questionQueryHandler = questionQueryHandler;
            this.questionOptionReader = questionOptionReader;
            this.questionOptionGroupQueryHandler = questionOptionGroupQueryHandler;
            this.clientReader = clientReader;

            this.questionnaireResultReader = questionnaireResultReader;
            random = new Random();
        }

		/// <summary>
		/// These three queries are passed to the reader unchanged; this handler adds no validation
		/// or post-processing to them.
		/// </summary>
		public async Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdAndVersionQuery query, CancellationToken cancellationToken = default)
		{
			return await questionnaireResultReader.HandleAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<QuestionnaireResultModel> HandleAsync(QuestionnaireResultGetByIdQuery query, CancellationToken cancellationToken = default)
		{
			return await questionnaireResultReader.HandleAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<PagedResult<QuestionnaireResultModel>> HandleAsync(QuestionnaireResultGetAllQuery query, CancellationToken cancellationToken = default)
		{
			return await questionnaireResultReader.HandleAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}

		public async Task<QuestionnaireResultAddRequest> HandleAsync(QuestionnaireResultGetSampleQuery query, CancellationToken cancellationToken = default)
		{
			// The client is loaded first because its date of birth and gender make up the context
			// sent with the questionnaire lookup.
			var client = await clientReader.HandleAsync(new ClientGetByIdQuery { AccountId = query.AccountId, Id = query.ClientId }, cancellationToken)
				.ConfigureAwait(false);

            var age = AgeCalculator.GetAge(client.PersonInfo.DateOfBirth);

			var clientGender = client.PersonInfo.Gender;

			var model = new QuestionnaireResultAddRequest();

			var questionnaireWithDetails = await questionnaireQueryHandler.HandleAsync(new QuestionnaireGetByIdWithDetailsQuery { Id = query.Id, ClientContext = new Client.Models.ClientContextModel { Age = age, Gender = clientGender } }, cancellationToken)
				.ConfigureAwait(false);

			// The sample records the questionnaire version it was built from, taken from the
			// looked-up questionnaire's aggregate info.
			model.QuestionnaireVersion = questionnaireWithDetails.Questionnaire.AggregateInfo.Version;

			// The context returned by the questionnaire lookup is what the sample carries, not the
			// locally built age and gender.
			model.ClientContext = questionnaireWithDetails.ClientContext;
			
			// If the questionnaire has no questions, QuestionResults is never assigned and keeps
			// the request's default.
			if (questionnaireWithDetails.Questions != null && questionnaireWithDetails.Questions.Any())
			{
				var sampleQuestionResults = new List<QuestionnaireResultQuestionResultModel>();

				foreach (var question in questionnaireWithDetails.Questions)
				{
					var sampleQuestionResult = new QuestionnaireResultQuestionResultModel();

					sampleQuestionResult.Id = question.Id;
					// The option groups come from the same details result, so select answers are
					// drawn only from groups that lookup returned.
					sampleQuestionResult.Result = GetSampleQuestionResult(question, questionnaireWithDetails.QuestionOptionGroups);
					
					sampleQuestionResults.Add(sampleQuestionResult);
				}
				
				if (sampleQuestionResults.Any())
				{
					model.QuestionResults = sampleQuestionResults;
				}
			}

			return model;
		}

		/// <summary>
		/// Returns null, not an empty list, for null or empty input. Otherwise the ids are split
		/// into chunks of 400, and each chunk is paged until no continuation token comes back. For
		/// example, 1,000 ids make chunks of 400, 400 and 200, and the results are appended in
		/// chunk and page order.
		/// </summary>
		private async Task<IEnumerable<QuestionOptionGroupModel>> GetQuestionOptionsGroupsAsync(IEnumerable<string> questionOptionGroupIds, CancellationToken cancellationToken = default)
		{
			if (questionOptionGroupIds == null || !questionOptionGroupIds.Any())
			{
				return null;
			}

			var items = new List<QuestionOptionGroupModel>();

			//max of 500 requests per $filter http request (seems to fail on exactly on the 500th id - so limiting to 400 to be safe)
			var questionOptionGroupIdsChunks = questionOptionGroupIds.ChunkBy(400);

			foreach (var questionOptionGroupIdsChunk in questionOptionGroupIdsChunks)
			{
				string continuationToken = null;

				// Each chunk starts with a null token to get its first page; a null token in the
				// response ends that chunk, and any other token is sent back for the next page.
				do
				{
					var pagedResult = await questionOptionGroupQueryHandler.HandleAsync(new QuestionOptionGroupGetAllQuery
					{ 
						PageParameters = new PageParametersModel { ContinuationToken = continuationToken }, 
						Ids = questionOptionGroupIdsChunk
					}, cancellationToken)
						.ConfigureAwait(false);

					if (pagedResult.Items != null && pagedResult.Items.Any())
					{
						items.AddRange(pagedResult.Items);
					}

					if (pagedResult.ContinuationToken == null)
					{
						break;
					}

					continuationToken = pagedResult.ContinuationToken;
				}
				while (true);
			}

			return items;
		}

		/// <summary>
		/// Follows the same chunk-and-page pattern as the option group helper, querying questions
		/// by id in chunks of 400; null or empty input returns null.
		/// </summary>
		private async Task<IEnumerable<QuestionModel>> GetQuestionsAsync(IEnumerable<string> questionIds, CancellationToken cancellationToken = default)
		{
			if (questionIds == null || !questionIds.Any())
			{
				return null;
			}

			var items = new List<QuestionModel>();

			//max of 500 requests per $filter http request (seems to fail on exactly on the 500th id - so limiting to 400 to be safe)
			var questionIdsChunks = questionIds.ChunkBy(400);

			foreach (var questionIdsChunk in questionIdsChunks)
			{
				string continuationToken = null;

				do
				{
					var pagedResult = await questionQueryHandler.HandleAsync(new QuestionGetAllQuery
					{
						PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
						Ids = questionIdsChunk	
					}, cancellationToken)
						.ConfigureAwait(false);

					if (pagedResult.Items != null && pagedResult.Items.Any())
					{
						items.AddRange(pagedResult.Items);
					}

					if (pagedResult.ContinuationToken == null)
					{
						break;
					}

					continuationToken = pagedResult.ContinuationToken;
				}
				while (true);
			}

			return items;
		}

		private async Task<IEnumerable<QuestionOptionModel>> GetQuestionOptionsAsync(IEnumerable<string> questionOptionIds, CancellationToken cancellationToken = default)
		{
			if (questionOptionIds == null || !questionOptionIds.Any())
			{
				return null;
			}

			var items = new List<QuestionOptionModel>();

			// Option ids use chunks of 200, so 1,000 ids need five chunked queries instead of
			// three.
			var questionOptionIdsChunks = questionOptionIds.ChunkBy(200);

			foreach (var questionOptionIdsChunk in questionOptionIdsChunks)
			{
				string continuationToken = null;

				do
				{
					var pagedResult = await questionOptionReader.HandleAsync(new QuestionOptionGetAllQuery
					{
						PageParameters = new PageParametersModel { ContinuationToken = continuationToken },
						Ids = questionOptionIdsChunk
					}, cancellationToken)
					.ConfigureAwait(false);

					if (pagedResult.Items != null && pagedResult.Items.Any())
					{
						items.AddRange(pagedResult.Items);
					}

					if (pagedResult.ContinuationToken == null)
					{
						break;
					}

					continuationToken = pagedResult.ContinuationToken;
				}
				while (true);
			}

			return items;
		}

		/// <summary>
		/// Picks a generator by question type; any type not listed falls through to the exception
		/// below.
		/// </summary>
		private string GetSampleQuestionResult(QuestionModel question, IEnumerable<QuestionOptionGroupModel> questionOptionGroups)
		{
			switch (question.Type)
			{
				case QuestionTypeEnum.Boolean:
					
					return GetSampleBooleanResult();
				
				case QuestionTypeEnum.Text:
					
					// The "N" format gives 32 hex digits without hyphens, and the value differs on
					// every call.
					return Guid.NewGuid().ToString("N");

				case QuestionTypeEnum.SingleSelect:
				case QuestionTypeEnum.MultiSelect:

					// Single and multi select share one generator, because a single option id is
					// also a valid one-item comma list.
					return GetSampleSelectResult(question, questionOptionGroups);
			}

			throw new InvalidOperationException($"unknown question type of {question.Type}");
		}

		private string GetSampleSelectResult(QuestionModel question, IEnumerable<QuestionOptionGroupModel> questionOptionGroups)
		{
			// A select question with no option group id gets a null answer rather than an error.
			if (question.QuestionOptionGroupId == null)
			{
				return null;
			}

			// SingleOrDefault throws if two groups in the list share this id, and returns null
			// when none match, which leads to the not-found exception.
			var questionOptionGroup = questionOptionGroups.SingleOrDefault(g => g.Id == question.QuestionOptionGroupId);
			
			if (questionOptionGroup == null)
			{
				throw new ObjectNotFoundException($"Question Option Group {question.QuestionOptionGroupId} not found");
			}
			
			// Takes the group's first option id; if the group has no option ids, the answer is
			// null.
			return questionOptionGroup.QuestionOptionIds.FirstOrDefault();
		}

		private string GetSampleBooleanResult()
		{
			// These exact spellings are the only values the boolean check in
			// QuestionResultValidator accepts.
			return GetRandomString(new List<string> { "True", "False" });
		}

		/// <summary>
		/// A null or empty list gives null, and a single item is returned without touching the
		/// random generator.
		/// </summary>
		private string GetRandomString(IEnumerable<string> items)
		{
			if (items == null || !items.Any())
			{
				return null;
			}

			if (items.Count() == 1)
			{
				return items.First();
			}

			// The upper bound of Next is exclusive, so for two items the index is 0 or 1; an index
			// of 1 skips "True" and returns "False".
			int index = random.Next(0, items.Count());

			return items.Skip(index).First();
		}

		public async Task<PagedResult<QuestionnaireResultBlobSummaryModel>> HandleAsync(QuestionnaireResultGetAllSummariesFromAccountQuery query, CancellationToken cancellationToken = default)
		{
			// The account id is checked before the reader is called, so a missing id throws
			// without any read.
			RequiredStringValidator.Validate(query.AccountId, nameof(query.AccountId));
			
			var pagedResult = await questionnaireResultReader.HandleAsync(query, cancellationToken)
				.ConfigureAwait(false);
				
			// The filter runs only on the page the reader returned and leaves its continuation
			// token untouched, so a page can shrink or become empty while more pages remain. Items
			// with no blob date are dropped. For example, with a cut-off of 10:00, items dated
			// 09:59, 10:00 and null leave only the 10:00 item.
			if (query.BlobModifiedOnOrAfter != null && pagedResult.Items != null)
			{
				pagedResult.Items = pagedResult.Items.Where(i => i.BlobLastModifiedDate != null && i.BlobLastModifiedDate >= query.BlobModifiedOnOrAfter).ToList();
			}
				
			return pagedResult;
		}
    }
}

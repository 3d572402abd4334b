/*
 * Holds the state of one advanced food program run and changes it through one Apply overload per
 * request type. The constructor copies account, id, client, settings and spark scan id from an add
 * request, and adds a single "advancedfood" questionnaire result unless that id is excluded.
 * Property setters enforce the rules: required ids, unique questionnaire result ids, empty strings
 * and empty lists stored as null, and a 1000-character note limit. Results follow a set order:
 * SparkScanId and every questionnaire version must be set, GenerateResults creates ResultsRun, and
 * after that spark scan id and version changes throw while run status requests go to ResultsRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Aggregate
{
	public class AdvancedFoodProgramRunAggregate : IAggregate
	{
		private string accountId;
		private string id;
		private string clientId;
		private ClientContextValueObject clientContext;
		private AdvancedFoodProgramRunSettingsValueObject settings;
		private IEnumerable<ProgramRunQuestionnaireResultEntity> questionnaireResults;

		private string sparkScanId;

		private string note;

		private AdvancedFoodProgramRunAggregate()
		{
			UseAccountFoods = false;
		}

		[Identifier("Accounts")]
		public string AccountId
		{
			get => accountId;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(AccountId));
				accountId = value;
			}
		}

		[Identifier("AdvancedFoodProgramRuns")]
		public string Id
		{
			get => id;
			private set
			{
				RequiredStringValidator.Validate(value, nameof(Id));
				id = value;
			}
		}

		public string ClientId
		{
			get => clientId;
			private set => clientId = value;
		}

		public ClientContextValueObject ClientContext
		{
			get => clientContext;
			private set => clientContext = value;
		}

		public AdvancedFoodProgramRunSettingsValueObject Settings
		{
			get => settings;
			set => settings = value ?? throw new ArgumentNullException(nameof(Settings));
		}

		public bool UseAccountFoods { get; private set; }

		public IEnumerable<ProgramRunQuestionnaireResultEntity> QuestionnaireResults
		{
			get => questionnaireResults;
			set
			{
				// Null or empty input is stored as null, so a run without questionnaires reads
				// back null rather than an empty list; GenerateResults and the version change both
				// allow for that null.
				if (value?.Any() != true)
				{
					questionnaireResults = null;
					return;
				}

				// Duplicate Ids are rejected: Ids a, b, a give 2 distinct against 3 items and
				// throw, which also keeps the SingleOrDefault lookup in the version change from
				// meeting two matches.
				if (value.Select(q => q.Id).Distinct().Count() != value.Count())
				{
					throw new ArgumentException("QuestionnaireResults Ids must be unique.");
				}

				questionnaireResults = value;
			}
		}

		public string SparkScanId
		{
			get => sparkScanId;
			// An empty string becomes null, which GenerateResults treats as a missing scan id.
			set => sparkScanId = string.IsNullOrEmpty(value) ? null : value;
		}

		public AdvancedFoodProgramRunResultsEntity Results { get; set; }

		public AdvancedFoodProgramRunResultsRunEntity ResultsRun { get; set; }

		public string Note
		{
			get => note;
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					note = null;
					return;
				}

				// Exactly 1000 characters passes; 1001 throws.
				if (value.Length > 1000)
				{
					throw new InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Note)}. Max length is 1000");
				}

				note = value;
			}
		}

		public AdvancedFoodProgramRunAggregate(
				AdvancedFoodProgramRunIdentifier identifier,
				AdvancedFoodProgramRunAddForAggregateRequest request
			)
		{
			AccountId = identifier.AccountId;
			Id = identifier.Id;

			ClientId = request.ClientId;
			ClientContext = request.ClientContext == null ? null : new ClientContextValueObject(request.ClientContext);

			// Settings is marked Required on the request; if it still arrives null, the null
			// reaches the Settings setter, which throws ArgumentNullException.
			Settings = request.Settings == null ? null : new AdvancedFoodProgramRunSettingsValueObject(request.Settings);

			UseAccountFoods = request.UseAccountFoods;

			// Listing "advancedfood" as excluded leaves an empty list, which the setter stores as
			// null, so no questionnaire version is needed before generating results.
			if (request.ExcludedQuestionnaireIds != null && request.ExcludedQuestionnaireIds.Contains("advancedfood"))
			{
				QuestionnaireResults = new List<ProgramRunQuestionnaireResultEntity>();
			}
			else
			{
				QuestionnaireResults = new List<ProgramRunQuestionnaireResultEntity>()
				{
					new ProgramRunQuestionnaireResultEntity(new ProgramRunQuestionnaireResultCreateRequest()
					{
						Id = "advancedfood"
					})
				};
			}

			SparkScanId = request.SparkScanId;
		}

		public void Apply(ProgramRunCreateClientForSpecificAggregateRequest request)
		{
			// Both inputs are checked before either field is written, so a failing request leaves
			// the current client unchanged.
			RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));
			if (request.ClientContext == null)
			{
				throw new ArgumentNullException(nameof(request.ClientContext));
			}

			ClientId = request.ClientId;
			ClientContext = new ClientContextValueObject(request.ClientContext);
		}

		public void Apply(AdvancedFoodProgramRunChangeQuestionnaireResultVersionRequest request)
		{
			// Versions are locked once GenerateResults has created a results run.
			if (ResultsRun != null) throw new InvalidOperationException($"Cannot change QuestionnaireResultVersion if {nameof(ResultsRun)} is not null");

			RequiredStringValidator.Validate(request.Id, "Id");

			// A null list and an unknown Id both end in ObjectNotFoundException.
			var questionnaireResult = QuestionnaireResults?.SingleOrDefault(q => q.Id == request.Id);

			if (questionnaireResult == null)
			{
				throw new ObjectNotFoundException($"Questionniare Result {request.Id} not found");
			}

			questionnaireResult.Apply(new ProgramRunQuestionnaireResultChangeVersionRequest
			{
				Version = request.Version
			});
		}

		public void Apply(AdvancedFoodProgramRunChangeSparkScanIdRequest request)
		{
			if (ResultsRun != null) throw new InvalidOperationException($"Cannot change SparkId if {nameof(ResultsRun)} is not null");

			SparkScanId = request.SparkScanId;
		}

		public void Apply(AdvancedFoodProgramRunChangeNoteRequest request)
		{
			Note = request.Note;
		}

		public void Apply(AdvancedFoodProgramRunChangeSettingsRequest request)
		{
			Settings = request.Settings == null ? null : new AdvancedFoodProgramRunSettingsValueObject(request.Settings);
		}

		public void Apply(AdvancedFoodProgramRunChangeSettingsDietRequest request)
		{
			// Only Diet changes: ScoreGroup, Sort and View are copied from the current Settings
			// into a new model, which is wrapped in a fresh value object instead of editing the
			// existing one.
			var newSettings = new Models.AdvancedFoodProgramRunSettingsModel
			{
				Diet = request.Diet,
				ScoreGroup = this.Settings.ScoreGroup,
				Sort = this.Settings.Sort,
				View = this.Settings.View
			};

			Settings = new AdvancedFoodProgramRunSettingsValueObject(newSettings);
		}

		public void Apply(AdvancedFoodProgramRunChangeResultsRequest request)
		{
			Results = new AdvancedFoodProgramRunResultsEntity(request.Results);
		}

		public void Apply(AdvancedFoodProgramRunGenerateResultsRequest request)
		{
			// SparkScanId is null both when it was never set and when it was set to an empty
			// string.
			if (SparkScanId == null) {
				throw new InvalidOperationException("Cannot generate results if spark scan id is null.");
			}

			// With no questionnaire results the version check is skipped; otherwise every result
			// needs a Version.
			if (QuestionnaireResults != null && QuestionnaireResults.Any()) {
				if (QuestionnaireResults.Any(q => !q.Version.HasValue)) {
					throw new InvalidOperationException("Cannot generate results if any questionnaire result version is null.");
				}
			}

			// The new run entity is built from this request and replaces any earlier run.
			ResultsRun = new AdvancedFoodProgramRunResultsRunEntity(request);
		}

		public void Apply(AdvancedFoodProgramRunResultsRunCompletedRequest request)
		{
			// Completed, error and run requests are each passed to the current ResultsRun entity,
			// which applies them itself.
			ResultsRun.Apply(request);
		}

		public void Apply(AdvancedFoodProgramRunResultsRunErrorRequest request)
		{
			ResultsRun.Apply(request);
		}

		public void Apply(AdvancedFoodProgramRunResultsRunRunRequest request)
		{
			ResultsRun.Apply(request);
		}
	}
}

/*
 * Holds the state of one basic food program run, keyed by account and run id. State changes only
 * through Apply overloads that check each request. The property setters enforce the rules:
 * required ids, non-null Settings, unique questionnaire result Ids, empty strings stored as null,
 * and a 1000-character limit on Note. The public constructor seeds a single questionnaire result
 * with Id "basicfood". Once GenerateResults creates ResultsRun, the questionnaire version and
 * SparkScanId are locked, and the run, completed and error requests are forwarded to that entity,
 * which enforces their order.
 */
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;

using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests;
using System;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Aggregate
{
    public class BasicFoodProgramRunAggregate : IAggregate
    {
        #region Data

        /// <summary>
        /// Backing fields; the properties below validate or normalise values before writing them
        /// here.
        /// </summary>
        string accountId;
        string id;
        string clientId;
        ClientContextValueObject clientContext;
        BasicFoodProgramRunSettingsValueObject settings;
        IEnumerable<ProgramRunQuestionnaireResultEntity> questionnaireResults;
        string sparkScanId;
        string note;

        #endregion

        /// <summary>
        /// Private parameterless constructor; the public way to create a run is the constructor
        /// that takes an identifier and an add request.
        /// </summary>
        private BasicFoodProgramRunAggregate()
        {
        }

        #region Properties

        /// <summary>
        /// Checked by RequiredStringValidator on every set, and set only from the identifier in the
        /// constructor.
        /// </summary>
        [Identifier("Accounts")]
        public string AccountId
        {
            get { return accountId; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        [Identifier("BasicFoodProgramRuns")]
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// Unlike AccountId and Id, this has no validation: the add request may leave ClientId
        /// null, while the create-client Apply requires it.
        /// </summary>
        public string ClientId
        {
            get { return clientId; }
            private set
            {
                clientId = value;
            }
        }

        public ClientContextValueObject ClientContext
        {
            get { return clientContext; }
            private set
            {
                clientContext = value;
            }
        }

        /// <summary>
        /// Once assigned, Settings can never become null. Passing null, including from a request
        /// that carries no settings, throws ArgumentNullException.
        /// </summary>
        public BasicFoodProgramRunSettingsValueObject Settings
        {
            get { return settings; }
            set
            {
                settings = value ?? throw new ArgumentNullException(nameof(Settings));
            }
        }

        /// <summary>
        /// Null and empty inputs are both stored as null, so callers must null-check before
        /// enumerating. Duplicate Ids throw: Ids "a", "b", "a" give 2 distinct against 3 items.
        /// </summary>
        public IEnumerable<ProgramRunQuestionnaireResultEntity> QuestionnaireResults
        {
            get { return questionnaireResults; }
            set
            {
                if (value == null || !value.Any())
                {
                    questionnaireResults = null;
                    return;
                }
                if (value.Select(q => q.Id).Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("QuestionnaireResults Ids must be unique.");
                }
                questionnaireResults = value;
            }
        }

        /// <summary>
        /// Empty strings are stored as null, so the null check in GenerateResults also rejects an
        /// empty SparkScanId.
        /// </summary>
        public string SparkScanId
        { 
            get { return sparkScanId; }
            set
            {
                sparkScanId = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        public BasicFoodProgramRunResultsEntity Results { get; set; }

        public BasicFoodProgramRunResultsRunEntity ResultsRun { get; set; }

        /// <summary>
        /// Empty becomes null. A 1000-character note is accepted; a 1001-character one throws
        /// InvalidOperationException and leaves the old note in place.
        /// </summary>
        public string Note
        {
            get { return note; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    note = null;
                    return;
                }
                if (value.Length > 1000)
                {
                    throw new InvalidOperationException($"Invalid length {value.Length} characters for {nameof(Note)}. Max length is 1000");
                }
                note = value;
            }
        }

        #endregion

        #region Creation Commands

        /// <summary>
        /// The identifier fields are validated first, so a blank AccountId or Id fails before any
        /// request data is read. ClientId and ClientContext may be null here; when ClientContext is
        /// present, it is copied into a new value object.
        /// </summary>
        public BasicFoodProgramRunAggregate(BasicFoodProgramRunIdentifier identifier, BasicFoodProgramRunAddForAggregateRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;

            ClientId = request.ClientId;
            ClientContext = request.ClientContext == null ? null : new ClientContextValueObject(request.ClientContext);
            Settings = request.Settings == null ? null : new BasicFoodProgramRunSettingsValueObject(request.Settings);
            // Every new run starts with exactly one questionnaire result, Id "basicfood". This is
            // the entry the version-change Apply targets, and GenerateResults later needs its
            // Version to have a value.
            QuestionnaireResults = new List<ProgramRunQuestionnaireResultEntity>
            {
                new ProgramRunQuestionnaireResultEntity(new ProgramRunQuestionnaireResultCreateRequest{ Id = "basicfood" })
            };
            SparkScanId = request.SparkScanId;
        }

        /// <summary>
        /// Stricter than the constructor: both ClientId and ClientContext are required, and the
        /// existing values are replaced only after both checks pass.
        /// </summary>
        public void Apply(ProgramRunCreateClientForSpecificAggregateRequest request)
        {
            RequiredStringValidator.Validate(request.ClientId, nameof(request.ClientId));
            if (request.ClientContext == null)
            {
                throw new ArgumentNullException(nameof(request.ClientContext));
            }
            ClientId = request.ClientId;
            ClientContext = new ClientContextValueObject(request.ClientContext);
        }

        #endregion

        #region Modify Data

        /// <summary>
        /// Locked once ResultsRun exists. The QuestionnaireResults setter keeps Ids unique, so
        /// SingleOrDefault finds at most one match. A null list or an unknown Id gives
        /// ObjectNotFoundException.
        /// </summary>
        public void Apply(BasicFoodProgramRunChangeQuestionnaireResultVersionRequest request)
        {
            if (ResultsRun != null)
            {
                throw new InvalidOperationException("Cannot change QuestionnaireResultVersion if ResultsRun is not null");
            }
            RequiredStringValidator.Validate(request.Id, nameof(request.Id));
            var result = QuestionnaireResults?.SingleOrDefault(q => q.Id == request.Id);
            if (result == null)
            {
                throw new ObjectNotFoundException($"Questionniare Result {request.Id} not found");
            }
            result.Apply(new ProgramRunQuestionnaireResultChangeVersionRequest { Version = request.Version });
        }

        /// <summary>
        /// Also locked once ResultsRun exists, so the scan id behind a generated run cannot change
        /// afterwards; an empty value clears it to null.
        /// </summary>
        public void Apply(BasicFoodProgramRunChangeSparkScanIdRequest request)
        {
            if (ResultsRun != null)
            {
                throw new InvalidOperationException("Cannot change SparkId if ResultsRun is not null");
            }
            SparkScanId = request.SparkScanId;
        }

        /// <summary>
        /// No ResultsRun lock here: the note can change at any time, subject to the length rule.
        /// </summary>
        public void Apply(BasicFoodProgramRunChangeNoteRequest request)
        {
            Note = request.Note;
        }

        /// <summary>
        /// A null request.Settings throws through the Settings setter, leaving the current settings
        /// unchanged.
        /// </summary>
        public void Apply(BasicFoodProgramRunChangeSettingsRequest request)
        {
            Settings = request.Settings == null ? null : new BasicFoodProgramRunSettingsValueObject(request.Settings);
        }

        /// <summary>
        /// Replaces Results as a whole with a new entity built from the request; allowed whether or
        /// not a ResultsRun exists.
        /// </summary>
        public void Apply(BasicFoodProgramRunChangeResultsRequest request)
        {
            Results = new BasicFoodProgramRunResultsEntity(request.Results);
        }

        #endregion

        #region Results Run Commands

        /// <summary>
        /// Preconditions: SparkScanId is set and, when questionnaire results exist, every Version
        /// has a value. Each call replaces any earlier ResultsRun with a fresh one in the Waiting
        /// state, which also switches on the locks above.
        /// </summary>
        public void Apply(BasicFoodProgramRunGenerateResultsRequest request)
        {
            if (SparkScanId == null)
            {
                throw new InvalidOperationException("Cannot generate results if spark scan id is null.");
            }
            if (QuestionnaireResults != null && QuestionnaireResults.Any() && QuestionnaireResults.Any(q => !q.Version.HasValue))
            {
                throw new InvalidOperationException("Cannot generate results if any questionnaire result version is null.");
            }
            ResultsRun = new BasicFoodProgramRunResultsRunEntity(request);
        }

        /// <summary>
        /// These three forward straight to ResultsRun, so GenerateResults must have run first. The
        /// entity then allows run only from Waiting, and complete or error only from Running.
        /// </summary>
        public void Apply(BasicFoodProgramRunResultsRunCompletedRequest request)
        {
            ResultsRun.Apply(request);
        }

        public void Apply(BasicFoodProgramRunResultsRunErrorRequest request)
        {
            ResultsRun.Apply(request);
        }

        public void Apply(BasicFoodProgramRunResultsRunRunRequest request)
        {
            ResultsRun.Apply(request);
        }

        #endregion
    }
}

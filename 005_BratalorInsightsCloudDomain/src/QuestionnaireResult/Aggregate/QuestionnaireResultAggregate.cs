/*
 * Aggregate for one questionnaire result, keyed by account, client and id, holding the
 * questionnaire version and the answers. The public constructor builds it from an identifier and
 * an add request, and Apply later replaces the version and answers from a change request. Every id
 * is validated when set, and the answer sequence is normalised so that an empty one is stored as
 * null and duplicate question ids throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Aggregate
{
    public class QuestionnaireResultAggregate
        : IAggregate
    {
        private string? accountId;
        private string? id;
        private string? clientId;
        private IEnumerable<QuestionnaireResultQuestionResultEntity>? questionResults;

        private QuestionnaireResultAggregate()
        {
        }

        [Identifier("Accounts")]
        public string? AccountId
        {
            get => accountId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(AccountId));
                accountId = value;
            }
        }

        [Identifier("Clients")]
        public string? ClientId
        {
            get => clientId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(ClientId));
                clientId = value;
            }
        }

        [Identifier("QuestionnaireResults")]
        public string? Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// A null or empty input is stored as null, so readers see either null or a non-empty
        /// sequence. Example: answer ids q1, q2, q1 give 2 distinct ids against 3 entries, so the
        /// setter throws.
        /// </summary>
        public IEnumerable<QuestionnaireResultQuestionResultEntity>? QuestionResults
        {
            get => questionResults;
            private set
            {
                if (value == null || !value.Any())
                {
                    questionResults = null;
                    return;
                }

                if (value.Select(q => q.Id).Distinct().Count() != value.Count())
                    throw new InvalidOperationException("QuestionResults does not contain a unique list ids");

                questionResults = value;
            }
        }

        public int QuestionnaireVersion { get; private set; }

        public QuestionnaireResultAggregate(QuestionnaireResultIdentifier identifier, QuestionnaireResultAddRequest request)
        {
            AccountId = identifier.AccountId;
            ClientId = identifier.ClientId;
            Id = identifier.Id;
            QuestionnaireVersion = request.QuestionnaireVersion;
            // Select is deferred, so the stored sequence builds new entities, and reruns their
            // validation, each time it is enumerated, including by the Any, Distinct and Count
            // calls in the setter.
            QuestionResults = request.QuestionResults?.Select(q => new QuestionnaireResultQuestionResultEntity(q));
        }

        /// <summary>
        /// Replaces the version and the whole answer set; answers missing from the request are
        /// dropped, not merged with the existing ones.
        /// </summary>
        public void Apply(QuestionnaireResultChangeRequest request)
        {
            QuestionnaireVersion = request.QuestionnaireVersion;
            QuestionResults = request.QuestionResults?.Select(q => new QuestionnaireResultQuestionResultEntity(q));
        }
    }
}

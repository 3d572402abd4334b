/*
 * Holds one question's state and enforces its rules as it is created or changed. The two public
 * constructors are fed by the create and add handlers. They check that the option-group id fits
 * the question type, then set Id, Name, Type, the group id and client restrictions, with Archived
 * false. Apply later overwrites only Name, client restrictions and Archived, so Type and the group
 * id keep their creation values. Id and Name pass through RequiredStringValidator on every set.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Person.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Question.Commands;
using Bratalor.Insights.Cloud.Domain.Question.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Question.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Aggregate
{
    public class QuestionAggregate : IAggregate
    {
        private string name;
        private string id;

        /// <summary>
        /// This constructor takes no arguments and sets neither Id nor Name, so their validating
        /// setters do not run here; only Archived gets a value.
        /// </summary>
        private QuestionAggregate()
        {
            Archived = false;
        }

        [Identifier("Questions")]
        public string Id
        {
            get => id;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));

                id = value;
            }
        }

        public string Name
        {
            get => name;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));

                name = value;
            }
        }

        public ClientRestrictionsValueObject ClientRestrictions { get; private set; }

        public string QuestionOptionGroupId { get; set; }

        public QuestionTypeEnum Type { get; private set; }

        public bool Archived { get; private set; }

        public void Apply(QuestionChangeRequest request)
        {
            Name = request.Name;
            // A missing restriction model stays null rather than becoming an empty value object;
            // otherwise the model is wrapped in a new ClientRestrictionsValueObject.
            ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            Archived = request.Archived;
        }

        /// <summary>
        /// Types None and Text take no option group, so any non-null id throws
        /// InvalidOperationException, even an empty string; for example, Text with "g1" throws.
        /// Every other type hands the id to RequiredStringValidator.
        /// </summary>
        private void ValidateQuestionOptionGroupIdWithType(string questionOptionGroupId, QuestionTypeEnum type)
        {
            if (type == QuestionTypeEnum.None || type == QuestionTypeEnum.Text)
            {
                if(questionOptionGroupId != null)
                {
                    throw new InvalidOperationException($"Question type {type} does not use QuestionOptionGroup");
                }

                return;
            }

            RequiredStringValidator.Validate(questionOptionGroupId, nameof(questionOptionGroupId));
        }

        public QuestionAggregate(QuestionIdentifier identifier, QuestionCreateRequest request)
        {
            // The pairing check runs before any field is set, so a bad type and group id stops
            // construction before anything is assigned.
            ValidateQuestionOptionGroupIdWithType(request.QuestionOptionGroupId, request.Type);

            Id = identifier.Id;
            Name = request.Name;
            Type = request.Type;
            QuestionOptionGroupId = request.QuestionOptionGroupId;
            ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            Archived = false;
        }

        public QuestionAggregate(QuestionIdentifier identifier, QuestionAddRequest request)
        {
            ValidateQuestionOptionGroupIdWithType(request.QuestionOptionGroupId, request.Type);

            Id = identifier.Id;
            Name = request.Name;
            Type = request.Type;
            QuestionOptionGroupId = request.QuestionOptionGroupId;
            ClientRestrictions = request.ClientRestrictions == null ? null : new ClientRestrictionsValueObject(request.ClientRestrictions);
            Archived = false;
        }
    }
    
}

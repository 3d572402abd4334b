/*
 * Holds a question option group's state and checks its rules whenever a value is set. Id and Name
 * must pass RequiredStringValidator, and the option id list must be non-empty and contain no
 * duplicates. The two public constructors take an identifier plus an add or a create request and
 * set every field through those checking setters. Apply overwrites the name, the option ids and
 * the archived flag from a change request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Aggregate
{
    public class QuestionOptionGroupAggregate : IAggregate
    {
        private string name;
        private string id;
        private IEnumerable<string> questionOptionIds;

        /// <summary>
        /// Private, so nothing outside the class can call it; it leaves Id, Name and the option ids
        /// unset and unchecked.
        /// </summary>
        private QuestionOptionGroupAggregate()
        {
            Archived = false;
        }

        [Identifier("QuestionOptionGroups")]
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

        public IEnumerable<string> QuestionOptionIds
        {
            get => questionOptionIds;
            // Unlike Id and Name, this setter is public, but every assignment still goes through
            // the same checks.
            set
            {
                if (value == null || !value.Any()) throw new InvalidOperationException("QuestionOptionIds must have at least 1 QuestionOption");
                // Duplicates are found by comparing the count with the distinct count under
                // default string equality: ["a","b","a"] gives 3 against 2 and throws, while "A"
                // and "a" count as different ids.
                if (value.Count() != value.Distinct().Count()) throw new InvalidOperationException("QuestionOptionIds must be unique");
                questionOptionIds = value;
            }
        }

        public bool Archived { get; private set; }

        public QuestionOptionGroupAggregate(QuestionOptionGroupIdentifier identifier, QuestionOptionGroupAddRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            QuestionOptionIds = request.QuestionOptionIds;
            Archived = false;
        }

        public QuestionOptionGroupAggregate(QuestionOptionGroupIdentifier identifier, QuestionOptionGroupCreateRequest request)
        {
            Id = identifier.Id;
            Name = request.Name;
            QuestionOptionIds = request.QuestionOptionIds;
            Archived = false;
        }

        /// <summary>
        /// Archived is taken from the request either way, so a change can unarchive a group as well
        /// as archive it; the Id is left as it was.
        /// </summary>
        public void Apply(QuestionOptionGroupChangeRequest request)
        {
            Name = request.Name;
            QuestionOptionIds = request.QuestionOptionIds;
            Archived = request.Archived;
        }
    }
}

/*
 * Represents a questionnaire as the aggregate that the repository inserts and updates: an id, a
 * name, an optional description, optional sections, an archived flag and a counter for numbering
 * new sections. Both public constructors and Apply run the same sequence. First
 * ValidateAndAddSectionIds gives ids to sections that lack one and rejects ids that are not
 * already present. Then Sections is rebuilt from the request models as QuestionnaireSectionEntity
 * objects. The order matters: ids are written onto the request models before the entities are
 * built, so reversing it would pass null ids to the section entity's validating Id setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate.Entities;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate
{
    public class QuestionnaireAggregate : IAggregate
    {
        private IEnumerable<QuestionnaireSectionEntity> sections;

        private string id;
        private string name;

        private QuestionnaireAggregate()
        {
            Archived = false;
            NextSectionId = 1;
        }

        [Identifier("Questionnaires")]
        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, "Id");
                // The pattern allows only lowercase ASCII letters and digits, so "abc123" passes
                // while "Abc" or "a-b" throws.
                var regex = new Regex("^[a-z0-9]*$");

                if (!regex.IsMatch(value))
                {
                    throw new InvalidOperationException("Id cannot be have characters other than lower case letters and numbers");
                }

                if (value.Length > 100)
                {
                    throw new InvalidOperationException("Id cannot be longer than 100 characters");
                }

                id = value;
            }
        }

        public string Name
        {
            get { return name; }
            private set
            {
                RequiredStringValidator.Validate(value, "Name");
                name = value;
            }
        }

        public string Description { get; private set; }

        public IEnumerable<QuestionnaireSectionEntity> Sections
        {
            get { return sections; }
            private set
            {
                // A null or empty section list is stored as null rather than as an empty sequence,
                // so readers of Sections must handle null.
                if (value == null || !value.Any())
                {
                    sections = null;
                    return;
                }

                // Example: section ids 1, 2, 1 give a count of 3 against 2 distinct ids, so the
                // setter throws. This also catches a request that repeats an existing section id,
                // which ValidateAndAddSectionIds lets through.
                var sectionsIds = value.Select(s => s.Id).ToList();
                if (sectionsIds.Count != sectionsIds.Distinct().Count())
                {
                    throw new InvalidOperationException("Section Ids must be unique");
                }

                sections = value;
            }
        }

        public bool Archived { get; private set; }

        public int NextSectionId { get; private set; }

        public QuestionnaireAggregate(QuestionnaireIdentifier identifier, QuestionnaireAddRequest request)
        {
            // The counter is set before ValidateAndAddSectionIds runs, so the sections of a new
            // questionnaire are numbered from 1.
            NextSectionId = 1;
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            // Sections is still null here, so any request section that already carries an Id
            // throws ObjectNotFoundException. Only sections without an id are accepted, and they
            // are numbered 1, 2, 3 in request order.
            ValidateAndAddSectionIds(request.Sections);
            Sections = request.Sections?.Select(s => new QuestionnaireSectionEntity(s));
            Archived = false;
        }

        public QuestionnaireAggregate(QuestionnaireIdentifier identifier, QuestionnaireCreateRequest request)
        {
            NextSectionId = 1;
            Id = identifier.Id;
            Name = request.Name;
            Description = request.Description;
            ValidateAndAddSectionIds(request.Sections);
            Sections = request.Sections?.Select(s => new QuestionnaireSectionEntity(s));
            Archived = false;
        }

        /// <summary>
        /// Replaces the name, description, sections and archived flag wholesale. Request section
        /// ids are checked against the sections held before the call: a known id is kept, a section
        /// without an id takes the next number from the loaded counter, and sections left out of
        /// the request are gone once Sections is replaced.
        /// </summary>
        internal void Apply(QuestionnaireChangeRequest request)
        {
            Name = request.Name;
            Description = request.Description;
            ValidateAndAddSectionIds(request.Sections);
            Sections = request.Sections?.Select(s => new QuestionnaireSectionEntity(s));
            Archived = request.Archived;
        }

        private void ValidateAndAddSectionIds(IEnumerable<QuestionnaireSectionRequestModel> newSections)
        {
            if (newSections == null || !newSections.Any())
            {
                return;
            }
            var currentSectionIds = new HashSet<string>();
            if (Sections != null && Sections.Any())
            {
                currentSectionIds.UnionWith(Sections.Select(s => s.Id));
            }

            foreach (var section in newSections)
            {
                if (section.Id != null)
                {
                    if (!currentSectionIds.Contains(section.Id))
                    {
                        throw new ObjectNotFoundException("Section " + section.Id + " not found");
                    }
                }

                else
                {
                    // The id is written onto the request model itself, which is how it reaches the
                    // QuestionnaireSectionEntity built afterwards. Example: with NextSectionId at
                    // 4 and two sections without ids, they become "4" and "5" and the counter ends
                    // at 6. The counter only moves up in this class, so a number already given out
                    // is not handed out again.
                    section.Id = NextSectionId.ToString();
                    NextSectionId++;
                }
            }
        }
    }
}

/*
 * Builds a questionnaire section from either a stored section model or an incoming request model,
 * copying its id and name and turning each question model into a
 * QuestionnaireSectionQuestionEntity. The property setters hold the rules: the id must pass
 * RequiredStringValidator, and a section must have at least one question with no id repeated. A
 * model whose Questions is null or empty therefore makes either constructor throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Aggregate.Entities
{
    public class QuestionnaireSectionEntity
    {
        private string id;

        private string name;
        private IEnumerable<QuestionnaireSectionQuestionEntity> questions;

        private QuestionnaireSectionEntity()
        {
        }

        public QuestionnaireSectionEntity(QuestionnaireSectionModel model)
        {
            Id = model.Id;
            Name = model.Name;
            Questions = model.Questions?.Select(q => new QuestionnaireSectionQuestionEntity(q));
        }

        public QuestionnaireSectionEntity(QuestionnaireSectionRequestModel model)
        {
            Id = model.Id;
            Name = model.Name;
            Questions = model.Questions?.Select(q => new QuestionnaireSectionQuestionEntity(q));
        }

        public string Id
        {
            get { return id; }
            private set
            {
                RequiredStringValidator.Validate(value, "Id");

                id = value;
            }
        }

        public string Name
        {
            get { return name; }
            private set { name = value; }
        }

        public IEnumerable<QuestionnaireSectionQuestionEntity> Questions
        {
            get { return questions; }
            private set
            {
                // A null Questions on the model arrives here as null through the ?. in the
                // constructors, so it fails the same way as an empty list.
                if (value == null || !value.Any())
                {
                    throw new InvalidOperationException("Questions must have at least 1 questions");
                }

                // Example: question ids a, b, a give a list count of 3 and a distinct count of 2,
                // so the setter throws.
                var questionIds = value.Select(q => q.Id).ToList();
                if (questionIds.Count != questionIds.Distinct().Count())
                {
                    throw new InvalidOperationException("Question ids must be unique with in a section");
                }

                questions = value;
            }
        }
    }
}

/*
 * Holds the state of one program (its id, name, description and optional questionnaire ids) and
 * changes it only through property setters that check each value. The public constructor builds it
 * from an identifier and an add request. The two Apply overloads update it from a change request
 * or a questionnaire-id request. Every write goes through the same setters, so the rules on
 * required strings and unique questionnaire ids hold on every path that sets a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Program.Commands;
using Bratalor.Insights.Cloud.Domain.Program.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Program.Aggregate
{
    public class ProgramAggregate : IAggregate
    {
	    private string name;
	    private string description;
	    private string id;
	    private IEnumerable<string> questionnaireIds;

        /// <summary>
        /// Parameterless construction is private, so code outside the class creates instances
        /// through the constructor that takes an identifier and an add request.
        /// </summary>
        private ProgramAggregate()
        {
        }

        [Identifier("Programs")]
        public string Id
        {
	        get => id;
	        private set
            {
	            RequiredStringValidator.Validate(value, nameof(Id));
	            this.id = value;
            }
        }

        public string Name
        {
	        get => name;
	        private set
            {
	            RequiredStringValidator.Validate(value, nameof(Name));
	            this.name = value;
            }
        }
        
        public string Description
        {
	        get => description;
	        private set
            {
	            RequiredStringValidator.Validate(value, nameof(Description));
	            this.description = value;
            }
        }

        public IEnumerable<string> QuestionnaireIds
        {
	        get => questionnaireIds;
	        set
	        {
		        // A null or empty sequence is stored as null, so readers see null rather than an
		        // empty list. A sequence such as {"a","b","a"} has 3 items but only 2 distinct
		        // ones, so it is rejected.
		        if (value == null || !value.Any())
		        {
			        questionnaireIds = null;
		        }
		        else if (value.Count() != value.Distinct().Count())
		        {
			        throw new InvalidOperationException("QuestionnaireIds must be unique");
		        }
		        else
		        {
			        questionnaireIds = value;
		        }
	        }
        }

        public void Apply(ProgramChangeRequest request)
        {
	        Name = request.Name;
	        Description = request.Description;
        }

        public void Apply(ProgramChangeQuestionnaireIdsRequest request)
        {
	        // Goes through the setter, so an empty list clears the ids to null and duplicates
	        // throw.
	        QuestionnaireIds = request.QuestionnaireIds;
        }

        public ProgramAggregate(ProgramIdentifier identifier, ProgramAddRequest request)
        {
	        Id = identifier.Id;
	        Name = request.Name;
	        Description = request.Description;
	        QuestionnaireIds = request.QuestionnaireIds;
        }
    }
}

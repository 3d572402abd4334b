using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.QuestionOption.Aggregate
{
    /// <summary>
    /// The QuestionOption aggregate
    /// </summary>
    public class QuestionOptionAggregate : IAggregate
    {
        private string name;
        private string id;

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionAggregate" /> class.
        /// </summary>
        private QuestionOptionAggregate()
        {
            // Private constructor with Archived false; the public constructors below are for new
            // options.
            this.Archived = false;
        }

        /// <summary>
        /// Gets or sets the id of aggregate
        /// </summary>
        [Identifier("QuestionOptions")]
        public string Id
        {
            get
            {
                return this.id;
            }

            // Setters are private and validate, so an aggregate never holds an empty id or name.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));
                this.id = value;
            }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));
                this.name = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="QuestionOptionAggregate"/> is archived.
        /// </summary>
        /// <value>
        ///   <c>true</c> if archived; otherwise, <c>false</c>.
        /// </value>
        public bool Archived { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionAggregate"/> class.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="request">The request.</param>
        public QuestionOptionAggregate(QuestionOptionIdentifier identifier, QuestionOptionAddRequest request)
        {
            this.Id = identifier.Id;
            this.Name = request.Name;
            this.Archived = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuestionOptionAggregate" /> class.
        /// </summary>
        /// <param name="identifier">The identifier</param> 
        /// <param name="request">The request</param>
        public QuestionOptionAggregate(QuestionOptionIdentifier identifier, QuestionOptionCreateRequest request)
        {
            this.Id = identifier.Id;
            this.Name = request.Name;
            this.Archived = false;
        }

        /// <summary>
        /// Modify QuestionOption by id
        /// </summary>
        /// <param name="request">The request</param> 
        public void Apply(QuestionOptionChangeRequest request)
        {
            this.Name = request.Name;
            // Archiving and unarchiving both go through the change request together with the name;
            // there is no separate archive call.
            this.Archived = request.Archived;
        }
    }
}

using System;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Aggregate.Entities
{
    /// <summary>
    /// Program run questionnaire result entity.
    /// </summary>
    public class ProgramRunQuestionnaireResultEntity
    {
        private string id;
        private int? version;

        private ProgramRunQuestionnaireResultEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramRunQuestionnaireResultEntity"/> class.
        /// </summary>
        /// <param name="request">Program run questionnaire result create.</param>
        public ProgramRunQuestionnaireResultEntity(ProgramRunQuestionnaireResultCreateRequest request)
        {
            // The id is required, so an empty id throws at construction.
            Id = request.Id;
        }

        /// <summary>
        /// Apply program run questionnaire result change version request.
        /// </summary>
        /// <param name="request">Program run questionnaire result change version request.</param>
        public void Apply(ProgramRunQuestionnaireResultChangeVersionRequest request)
        {
            // Version starts null on a new result; this request sets it or clears it back to null.
            Version = request.Version;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public int? Version
        {
            get => version;
            private set
            {
                // Null means "no version"; otherwise the version must be at least 1, so 0 and
                // negative numbers throw.
                if (value.HasValue && value.Value < 1)
                {
                    throw new ArgumentException("Version must be 1 or greater or null");
                }

                version = value;
            }
        }
    }
}

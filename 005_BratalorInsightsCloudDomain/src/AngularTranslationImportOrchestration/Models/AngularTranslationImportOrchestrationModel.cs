namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;
    using Orchestration.Models;

    /// <summary>
    /// Model that represents a single angular translation import orchestration.
    /// </summary>
    public class AngularTranslationImportOrchestrationModel : OrchestrationModel
    {
        #region Constructors

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Input.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public AngularTranslationImportOrchestrationInputModel Input { get; set; }

        /// <summary>
        /// Gets or sets the Progress.
        /// <para>Nullable: <c>true</c>.</para>
        /// </summary>
        public AngularTranslationImportOrchestrationProgressModel Progress { get; set; }

        #endregion
    }
}

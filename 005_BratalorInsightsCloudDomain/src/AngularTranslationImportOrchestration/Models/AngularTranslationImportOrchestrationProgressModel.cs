namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Model that represents a angular translation import orchestration progression.
    /// </summary>
    public class AngularTranslationImportOrchestrationProgressModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AngularTranslationImportOrchestrationProgressModel"/> class.
        /// </summary>
        public AngularTranslationImportOrchestrationProgressModel()
        {
            // The counters start at zero so a fresh progress record reports no work done until the
            // import updates it.
            this.Added = 0;
            this.Updated = 0;
            this.Skipped = 0;
            this.Removed = 0;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Added items count.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public int Added { get; set; }

        /// <summary>
        /// Gets or sets the Updated items count.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public int Updated { get; set; }

        /// <summary>
        /// Gets or sets the Skipped items count.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public int Skipped { get; set; }

        /// <summary>
        /// Gets or sets the Removed Items count.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public int Removed { get; set; }

        #endregion
    }
}

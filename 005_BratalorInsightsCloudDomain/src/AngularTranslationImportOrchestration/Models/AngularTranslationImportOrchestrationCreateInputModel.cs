namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Models;

    /// <summary>
    /// Model that represents new angular translation import orchestration input.
    /// </summary>
    public class AngularTranslationImportOrchestrationCreateInputModel
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the Angular Program Id.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public string AngularProgramId { get; set; }

        /// <summary>
        /// Gets or sets the File to be imported.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        public FileStreamModel File { get; set; }

        #endregion
    }
}

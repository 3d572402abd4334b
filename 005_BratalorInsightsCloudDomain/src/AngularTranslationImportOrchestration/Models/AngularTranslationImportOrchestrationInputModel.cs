namespace Bratalor.Insights.Cloud.Domain.AngularTranslationImportOrchestration.Models
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Model that represents a single angular translation import orchestration's input.
    /// </summary>
    public class AngularTranslationImportOrchestrationInputModel
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the Angular Program Id.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public string AngularProgramId { get; set; }

        /// <summary>
        /// Gets or sets the File Id to be read from blob storage container.
        /// <para>Nullable: <c>false</c>.</para>
        /// </summary>
        [Required]
        public string FileId { get; set; }
        #endregion
    }
}

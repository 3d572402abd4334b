/*
 * Data record with two URLs, an envelope id, a template id and a creation time, all [Required];
 * only the signing date is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Registration.Models
{
    public class RegistrationContractModel
    {
        #region Public Properties

        [Required]
        public string Url { get; set; }

        [Required]
        public string ReturnUrl { get; set; }

        [Required]
        public string EnvelopeId { get; set; }

        [Required]
        public string TemplateId { get; set; }
        
        [Required]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Nullable, so null means no signing date has been recorded yet.
        /// </summary>
        public DateTime? DateSigned { get; set; }

        #endregion
    }
}

/*
 * Carries the options for one setup orchestration run: one boolean flag per setup or cleanup step,
 * plus the id of the user who asked for the run.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Models
{
    public class SetupOrchestrationInputModel
    {
        /// <summary>
        /// Every flag starts false, so a new input asks for no step until a caller sets one.
        /// CreatedByUserId starts null. These values equal the language defaults.
        /// </summary>
        public SetupOrchestrationInputModel()
        {
            SetupRootAdministrators = false;
            SetupCosmosDb = false;
            RemoveFacebookOnlyUsers = false;
            SetupAzureBlobContainers = false;
            SetupAzureTables = false;
            SetupInsightsDistributor = false;
            SetupPhysicalProductCategories = false;
            SetupEmailTemplates = false;
            SetupAgreements = false;
            CreatedByUserId = null;
        }

        public string CreatedByUserId { get; set; }

        public bool SetupCosmosDb { get; set; }
        public bool RemoveFacebookOnlyUsers { get; set; }
        public bool SetupAzureBlobContainers { get; set; }
        public bool SetupAzureTables { get; set; }
        public bool SetupRootAdministrators { get; set; }
        public bool SetupInsightsDistributor { get; set; }
        public bool SetupPhysicalProductCategories { get; set; }
        public bool SetupEmailTemplates { get; set; }
        public bool SetupAgreements { get; set; }
    }
}

/*
 * Input options for a setup orchestration: the id of the user who created it plus twenty
 * independent boolean switches. The constructor sets every switch to false and the user id to
 * null. A new instance therefore turns on no step and has no creator until
 * SetupOrchestrationCommandHandler stamps one. No property here checks or depends on another, so
 * any combination of switches can be sent.
 */
namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models
{
    public class SetupOrchestrationInputModel
    {
        #region Constructors

        public SetupOrchestrationInputModel()
        {
            SetupRootAdministrators = false;
            SetupCosmosDb = false;
            AddBlobContainers = false;
            AddTables = false;
            SetupPrograms = false;
            SetupEmailTemplates = false;
            SetupTextTemplates = false;
            SetupDistributors = false;
            SetupSoftwareProducts = false;
            SetupQuestionOptionGroups = false;
            SetupQuestionnaires = false;
            AddDocumentDbIndexingPolicy = false;
            RefreshDistributorProducts = false;
            RefreshVirtualItems = false;
            RefreshEnglishTexts = false;
            CopyLongDescriptions = false;
            MigrateCustomUrls = false;
            MigrateCustomerIds = false;
            // Left null here; the command handler overwrites it with the command's user id and
            // rejects null or empty.
            CreatedByUserId = null;
            GenerateWpEmailsHavingPendingInvitations = false;
            RemoveAllNetSuiteCustomerIdsFromAccounts = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Stamped by the command handler on create, so a value the caller sends here does not
        /// survive.
        /// </summary>
        public string CreatedByUserId { get; set; }
        /// <summary>
        /// Each flag opts one step in on its own; leaving it false keeps that step off.
        /// </summary>
        public bool SetupCosmosDb { get; set; }
        public bool AddBlobContainers { get; set; }
        public bool AddTables { get; set; }
        public bool SetupRootAdministrators { get; set; }
        public bool SetupSoftwareProducts { get; set; }
        public bool SetupPrograms { get; set; }
        public bool SetupEmailTemplates { get; set; }
        public bool SetupTextTemplates { get; set; }
        public bool SetupDistributors { get; set; }

        public bool SetupQuestionOptionGroups { get; set; }
        public bool SetupQuestionnaires { get; set; }
        public bool AddDocumentDbIndexingPolicy { get; set; }
        public bool RefreshDistributorProducts { get; set; }
        public bool RefreshVirtualItems { get; set; }
        public bool RefreshEnglishTexts { get; set; }
        public bool CopyLongDescriptions { get; set; }
        public bool MigrateCustomUrls { get; set; }
        public bool MigrateCustomerIds { get; set; }

        public bool GenerateWpEmailsHavingPendingInvitations { get; set; }

        public bool RemoveAllNetSuiteCustomerIdsFromAccounts { get; set; }

        #endregion
    }
}

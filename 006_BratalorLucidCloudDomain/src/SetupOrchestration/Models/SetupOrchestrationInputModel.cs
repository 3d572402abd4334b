/*
 * Lists the setup steps a setup orchestration run may perform, each a flag that starts false, plus
 * the requesting user. The create command handler fills in that user.
 */
namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;

public class SetupOrchestrationInputModel
{
    public SetupOrchestrationInputModel()
    {
        SetupRootAdministrators = false;
        SetupCosmosDb = false;
        AddAzureBlobContainers = false;
        SetupAzureTables = false;
        RefreshEnglishTexts = false;
    }

    public string CreatedByUserId { get; set; }

    public bool SetupRootAdministrators { get; set; }
    public bool SetupCosmosDb { get; set; }
    public bool AddAzureBlobContainers { get; set; }
    public bool SetupAzureTables { get; set; }
    public bool RefreshEnglishTexts { get; set; }
}

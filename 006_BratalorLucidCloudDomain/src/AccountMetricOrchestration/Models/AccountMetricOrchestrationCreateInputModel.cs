namespace Bratalor.Lucid.Cloud.Domain.AccountMetricOrchestration.Models;

/// <summary>
/// SHELL
/// </summary>
public class AccountMetricOrchestrationCreateInputModel
{
}

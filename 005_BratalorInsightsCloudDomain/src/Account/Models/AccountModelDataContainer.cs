namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /// <summary>
    /// The collection accounts are stored in.
    /// </summary>
    public static class AccountModelDataContainer
    {
        public const string ContainerName = "Accounts";
    }
}

namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    /// <summary>
    /// Medical credential names that stand for no real credential.
    /// </summary>
    public enum CustomerMetadataMedicalCredentialsNameEnum
    {
        None,
        Other
    }
}

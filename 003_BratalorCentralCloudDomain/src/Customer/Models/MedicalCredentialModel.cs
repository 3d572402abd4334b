namespace Bratalor.Central.Cloud.Domain.Customer.Models
{
    /// <summary>
    /// A kind of medical credential a customer may hold.
    /// </summary>
    public class MedicalCredentialModel
    {
        public string Name { get; set; }
    }
}

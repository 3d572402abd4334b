namespace Bratalor.Central.Cloud.Domain.Common.Models
{
    /// <summary>
    /// A phone number split from its extension; Extension is null when there is none.
    /// </summary>
    public class PhoneWithExtensionModel
    {
        public string Phone { get; set; }

        public string Extension { get; set; }
    }
}

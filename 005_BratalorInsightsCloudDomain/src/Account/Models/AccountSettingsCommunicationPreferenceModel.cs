/*
 * Holds a preferred communication method and a free-text value, with the method preset to Email.
 */
namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * CommunicationPreference (name: CommunicationPreference; is aggregate: False) */
    public partial class AccountSettingsCommunicationPreferenceModel
    {
        // Default constructor
        public AccountSettingsCommunicationPreferenceModel()
        {
            // A Newtonsoft-deserialized object whose input omits Method keeps Email rather than
            // the enum's zero member.
            Method = AccountSettingsCommunicationPreferenceMethodEnum.Email;
        }
    
        public AccountSettingsCommunicationPreferenceMethodEnum Method { get; set; }
    
        public string Text { get; set; }
    }
}

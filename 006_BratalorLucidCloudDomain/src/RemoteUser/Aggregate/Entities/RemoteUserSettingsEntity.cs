/*
 * Holds a remote user's language setting; both constructors and Apply go through the LanguageId
 * setter, which throws on an empty or missing value.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.RemoteUser.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.RemoteUser.Aggregate.Entities
{
    public class RemoteUserSettingsEntity
    {
        private string? languageId;

        private RemoteUserSettingsEntity()
        {
            // Parameterless construction falls back to "en" rather than leaving the language null.
            this.LanguageId = "en";
        }

        public RemoteUserSettingsEntity(string languageId)
        {
            this.LanguageId = languageId;
        }

        public void Apply(RemoteUserChangeLanguageIdRequest request)
        {
            // The value passes through the LanguageId setter, so an empty LanguageId throws and
            // the previous language stays in place.
            LanguageId = request.LanguageId;
        }

        public string? LanguageId
        {
            get
            {
                return this.languageId;
            }

            set
            {
                RequiredStringValidator.Validate(value, nameof(this.LanguageId));
                this.languageId = value;
            }
        }
    }
}

/*
 * Keeps an account's settings: a language id and report settings wrapped in
 * AccountSettingsReportValueObject. The language id defaults to "en" and must stay non-empty, and
 * the report settings may not be set to null. Each Apply overload replaces one setting from its
 * matching change request and goes through the same validating setters.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Account.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate.Entities
{
    public class AccountSettingsEntity
    {
        private AccountSettingsEntity()
        {
            // Set before anything else, so even this bare instance holds a valid language.
            LanguageId = "en";
        }

        public AccountSettingsEntity(AccountCreateSettingsRequest request)
        {
            LanguageId = "en";
            Report = request.Report != null ? new AccountSettingsReportValueObject(request.Report) : null;
        }

        private AccountSettingsReportValueObject report;

        public AccountSettingsReportValueObject Report
        {
            get => report;
            set
            {
                // Because null is refused, a create or change request without report settings
                // throws ArgumentNullException instead of clearing them.
                if (value == null) throw new ArgumentNullException(nameof(Report));
                report = value;
            }
        }

        public void Apply(AccountChangeReportSettingsRequest request) =>
            Report = request.ReportSettings != null ? new AccountSettingsReportValueObject(request.ReportSettings) : null;

        private string languageId;
        public string LanguageId 
        {
            get => languageId;
            set
            {
                RequiredStringValidator.Validate(value, nameof(LanguageId));
                languageId = value;
            }
        }

        public void Apply(AccountChangeLanguageIdRequest request) => LanguageId = request.LanguageId;
    }
}

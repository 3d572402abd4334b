/*
 * Fills in the download URLs of a loaded account calendar model, changing it in place. The owner
 * ICS file URL and one URL per associate ICS file are each built from the configured CDN base URL,
 * a fixed folder segment and the stored file id with an .ics extension.
 */
using System.Linq;
using Bratalor.Insights.Cloud.Domain.AccountCalendar.Models;
using Bratalor.Insights.Cloud.Domain.Common.Infrastructure;

namespace Bratalor.Insights.Cloud.Domain.AccountCalendar.CalculatedProperties
{
    public class AccountCalendarPropertyCalculator
    {
        private readonly ICdnConfiguration cdnConfiguration;

        public AccountCalendarPropertyCalculator(ICdnConfiguration cdnConfiguration)
        {
            this.cdnConfiguration = cdnConfiguration;
        }

        public void AddProperties(AccountCalendarModel model)
        {
            model.IcsFile.Url = $"{cdnConfiguration.BaseUrl}/accountcalendaricsfiles/{model.IcsFile.Id}.ics";
            // A null or empty associate list is skipped, so AssociateIcsFiles is left as it came.
            if (model.AssociateIcsFiles != null && model.AssociateIcsFiles.Any())
            {
                foreach (AccountCalendarAssociateIcsFileModel accountCalendarAssociateIcsFileModel in model.AssociateIcsFiles)
                {
                    accountCalendarAssociateIcsFileModel.IcsFileUrl = $"{cdnConfiguration.BaseUrl}/accountcalendaricsfiles/{accountCalendarAssociateIcsFileModel.IcsFileId}.ics";
                }
            }
        }
    }
}

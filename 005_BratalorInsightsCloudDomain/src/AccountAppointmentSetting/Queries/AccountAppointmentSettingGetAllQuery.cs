/*
 * Asks for a page of appointment settings under the AccountAppointmentSettings identifier, with
 * two optional bounds on when the stored blob was modified.
 */
using System;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Queries
{
    [Identifier("AccountAppointmentSettings")]
    public class AccountAppointmentSettingGetAllQuery
    {
        public PageParametersModel PageParameters { get; set; }

        public DateTime? BlobModifiedOnOrAfter { get; set; }

        public DateTime? BlobModifiedBefore { get; set; }
    }
}

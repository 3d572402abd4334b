/*
 * Aggregate model for an account's appointment settings, implementing IAggregateModel through Id,
 * ETag and AggregateInfo. It bundles appointment types, an ordering list, general availability,
 * per-associate availabilities and client options.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingModel : IAggregateModel
    {
        public AccountAppointmentSettingModel()
        {
            // Starts false, so a new setting does not accept appointments until something sets
            // this flag.
            CanAcceptAppointment = false;
        }

        [Required]
        public string Id { get; set; }
        
        public string ETag { get; set; }
        
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        
        public IEnumerable<AccountAppointmentSettingAppointmentTypeModel> AppointmentTypes { get; set; }
        
        /// <summary>
        /// Holds plain strings rather than type models. Nothing in this class ties its entries to
        /// AppointmentTypes.
        /// </summary>
        public IEnumerable<string> AppointmentTypeCustomOrder { get; set; }
        
        [Required]
        public AccountAppointmentSettingAvailabilityModel Availability { get; set; }
        
        public IEnumerable<AccountAppointmentSettingAssociateAvailabilityModel> AssociateAvailabilities { get; set; }
        
        [Required]
        public AccountAppointmentSettingClientModel Client { get; set; }
        
        /// <summary>
        /// A bool is never null, so [Required] here cannot fail.
        /// </summary>
        [Required]
        public bool CanAcceptAppointment { get; set; }
    }
}

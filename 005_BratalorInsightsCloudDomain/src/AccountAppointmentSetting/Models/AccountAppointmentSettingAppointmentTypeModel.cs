/*
 * Carries one appointment type's data: its identity, display text, price, duration, the associates
 * qualified to take it, and flags for owner qualification and archiving, with DataAnnotations
 * marking the required members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Models
{
    public class AccountAppointmentSettingAppointmentTypeModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }

        [Required]
        public TimeSpan Duration { get; set; }

        public IEnumerable<string> QualifiedAssociateIds { get; set; }

        [Required]
        public bool OwnerQualified { get; set; }

        public bool Archived { get; set; }


        public AccountAppointmentSettingAppointmentTypeModel()
        {
            // OwnerQualified starts true, so a model built without setting it counts the owner as
            // qualified.
            OwnerQualified = true;
        }
    }
}

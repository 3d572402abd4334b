/*
 * Holds one appointment type an account offers: name, description, price, duration, qualified
 * associates and the owner and archived flags. The public constructor and Apply both copy each
 * value from a request through the private setters, so a value passes the same checks whether the
 * type is being created or changed. A rejected value surfaces as an exception thrown from its
 * setter. Apply never touches Id, which is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Exceptions;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.Entities
{
    public class AccountAppointmentSettingAppointmentTypeEntity
    {
        /// <summary>
        /// Runs no setter checks. It only presets Archived to false and OwnerQualified to true, and
        /// leaves every other field at its type default.
        /// </summary>
        private AccountAppointmentSettingAppointmentTypeEntity()
        {
            Archived = false;
            OwnerQualified = true;
        }

        /// <summary>
        /// Id comes from the caller rather than the request. Every other value is taken from the
        /// request and goes through its setter's validation.
        /// </summary>
        public AccountAppointmentSettingAppointmentTypeEntity(string id, AccountAppointmentSettingCreateAppointmentTypeRequest request)
        {
            Id = id;
            Name = request.Name;
            Description = request.Description;
            Price = request.Price;
            Duration = request.Duration;
            QualifiedAssociateIds = request.QualifiedAssociateIds;
            OwnerQualified = request.OwnerQualified;
            Archived = request.Archived;
        }

        private string id;
        public string Id
        {
            get => id;
            private set
            {
                // Validated by RequiredStringValidator before being stored. Name uses the same
                // check.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        private string name;
        public string Name
        {
            get => name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }

        private string description;
        /// <summary>
        /// The description of the AppointmentTypeEntity for public consumption
        /// </summary>
        public string Description
        {
            get => description;
            private set
            {
                // Null is accepted and stored as is. A length of 500 passes and 501 throws.
                if (value != null && value.Length > 500)
                {
                    throw new ArgumentException("Description cannot be longer than 500 characters.");
                }

                description = value;
            }
        }

        private decimal price;
        /// <summary>
        /// The price for the AppointmentTypeEntity for public consumption
        /// </summary>
        public decimal Price
        {
            get => price;
            private set
            {
                // Zero is allowed, so a free appointment type is valid. Any negative price throws.
                if (value < 0)
                {
                    throw new ArgumentException("Price must be 0 or Positive");
                }

                price = value;
            }
        }

        private TimeSpan duration;
        public TimeSpan Duration
        {
            get => duration;
            private set
            {
                // Both bounds are inclusive, so 15 and 240 minutes pass while 14 or 241 throw.
                // Only a value inside the range reaches the resolution check.
                if (value < TimeSpan.FromMinutes(15)
                    || value > TimeSpan.FromMinutes(240))
                {
                    throw new InvalidOperationException("Minutes must be a minimum of 15 minutes and a maximum of 240 minutes");
                }
                
                TimeSpanResolutionValidator.Validate15MinutesResolution(value, nameof(Duration));
                duration = value;
            }
        }

        private IEnumerable<string> qualifiedAssociateIds;
        /// <summary>
        /// The list of associate ids that can provide this AccountAppointmentSettingAppointmentTypeEntity
        /// </summary>
        public IEnumerable<string> QualifiedAssociateIds
        {
            get => qualifiedAssociateIds;
            private set
            {
                // Null and empty are both stored as null, so readers must treat null as having no
                // qualified associates rather than expect an empty sequence.
                if (value == null || !value.Any())
                {
                    qualifiedAssociateIds = null;
                    return;
                }

                // Compares the distinct count with the full count. For a, b, a that is 2 against
                // 3, so the duplicate throws.
                if (value.Distinct().Count() != value.Count())
                {
                    throw new ArgumentException("Associate ids must be unique for QualifiedAssociateIds");
                }

                qualifiedAssociateIds = value;
            }
        }

        /// <summary>
        /// If true then the owner of the account is qualified to conduct the AppointmentTypeEntity
        /// </summary>
        public bool OwnerQualified { get; private set; }

        /// <summary>
        /// If true then this AccountAppointmentSettingAppointmentTypeEntity is not listed publicly
        /// </summary>
        public bool Archived { get; private set; }

        /// <summary>
        /// Replaces every value except Id in the same order as the public constructor, so changes
        /// face exactly the same setter checks as creation.
        /// </summary>
        public void Apply(AccountAppointmentSettingAppointmentTypeChangeRequest request)
        {
            this.Name = request.Name;
            this.Description = request.Description;
            this.Price = request.Price;
            this.Duration = request.Duration;
            this.QualifiedAssociateIds = request.QualifiedAssociateIds;
            this.OwnerQualified = request.OwnerQualified;
            this.Archived = request.Archived;
        }
    }
}

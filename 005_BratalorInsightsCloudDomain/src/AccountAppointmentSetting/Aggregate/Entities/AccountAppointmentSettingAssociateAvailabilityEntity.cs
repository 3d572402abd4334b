/*
 * Records one associate's availability, keyed by the associate id from the request. Construction
 * and Apply both wrap the request's availability model in a new availability value object, whose
 * constructor does the validation. Apply replaces that object whole while Id stays fixed.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AccountAppointmentSetting.Aggregate.Entities
{
    public class AccountAppointmentSettingAssociateAvailabilityEntity
    {
        private AccountAppointmentSettingAssociateAvailabilityEntity()
        {
        }

        public AccountAppointmentSettingAssociateAvailabilityEntity(AccountAppointmentSettingAddAssociateAvailabilityRequest request)
        {
            Id = request.AssociateId;
            Availability = new AccountAppointmentSettingAvailabilityValueObject(request.Availability);
        }

        private string id;
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        private AccountAppointmentSettingAvailabilityValueObject availability;
        public AccountAppointmentSettingAvailabilityValueObject Availability
        {
            get => availability;
            // Rejects null with an ArgumentNullException. In this class the value always comes
            // from a newly constructed value object.
            private set => availability = value ?? throw new ArgumentNullException("Associate availability cannot be null");
        }

        public void Apply(AccountAppointmentSettingAssociateAvailabilityChangeRequest request)
        {
            Availability = new AccountAppointmentSettingAvailabilityValueObject(request.Availability);
        }
    }
}

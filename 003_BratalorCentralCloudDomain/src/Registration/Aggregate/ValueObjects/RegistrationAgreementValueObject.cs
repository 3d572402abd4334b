/*
 * Records an agreement's date, IP address and version copied from a model; only the IP address is
 * checked, by RequiredStringValidator in its setter.
 */
using System;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Aggregate.ValueObjects
{
    public class RegistrationAgreementValueObject
    {
        private string iPAddress;

        private RegistrationAgreementValueObject() { }   

        public RegistrationAgreementValueObject(RegistrationAgreementModel model)
        {
            Date = model.Date;
            IPAddress = model.IPAddress;
            Version = model.Version;
        }

        public DateTime Date { get; set; }
        /// <summary>
        /// The constructor goes through this setter, so construction runs the same check as any
        /// later assignment.
        /// </summary>
        public string IPAddress {
            get => iPAddress;
            set
            {
                ZettaVision.CloudCore.Domain.RequiredStringValidator.Validate(value, "IPAddress");

                iPAddress = value;
            }
        }
        public int Version { get; set; }
    }
}

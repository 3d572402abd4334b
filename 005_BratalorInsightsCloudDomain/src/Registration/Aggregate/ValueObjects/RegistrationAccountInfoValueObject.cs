/*
 * Holds account details for a registration, built from a RegistrationAccountInfoModel. The user id
 * and name are run through RequiredStringValidator, contact info and person info must both be
 * present, and the person must be at least 18 according to AgeCalculator; any failed check throws
 * during construction. All setters are private, so the object does not change after it is built.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common;
using Bratalor.Insights.Cloud.Domain.Registration.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Aggregate.ValueObjects
{
    public class RegistrationAccountInfoValueObject
    {
        #region Fields

        private string userId;
        private string name;
        private ClientContactInfoValueObject contactInfo;
        private ClientPersonInfoValueObject personInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor leaves every field unset except ShowProfessionalProducts.
        /// </summary>
        private RegistrationAccountInfoValueObject()
        {
            // Force the client to make the decision
            this.ShowProfessionalProducts = true;
        }

        public RegistrationAccountInfoValueObject(RegistrationAccountInfoModel model)
        {
            this.UserId = model.UserId;
            this.Name = model.Name;

            // The null branch still goes through the setter, which throws ArgumentNullException,
            // so a model without contact or person info is rejected.
            this.ContactInfo = model.ContactInfo == null ? null : new ClientContactInfoValueObject(model.ContactInfo);
            this.PersonInfo = model.PersonInfo == null ? null : new ClientPersonInfoValueObject(model.PersonInfo);

            if (PersonInfo != null)
            {
                // The age check runs only after PersonInfo is known to be set; an age of 17 from
                // AgeCalculator throws, and 18 passes.
                if (AgeCalculator.GetAge(PersonInfo.DateOfBirth) < 18)
                {
                    throw new InvalidOperationException("Must be 18 years or older to register an account.");
                }
            }

            this.ShowProfessionalProducts = model.ShowProfessionalProducts;
        }

        #endregion

        #region Properties

        public string UserId
        {
            get => userId;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.UserId));

                userId = value;
            }
        }

        public string Name
        {
            get => name;

            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Name));

                name = value;
            }
        }

        public ClientContactInfoValueObject ContactInfo
        {
            get => contactInfo;

            private set
            {
                this.contactInfo = value ?? throw new ArgumentNullException(nameof(ContactInfo));
            }
        }

        public ClientPersonInfoValueObject PersonInfo
        {
            get => personInfo;

            private set
            {
                this.personInfo = value ?? throw new ArgumentNullException(nameof(PersonInfo));
            }
        }

        public bool ShowProfessionalProducts { get; private set; }

        #endregion
    }
}

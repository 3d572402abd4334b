/*
 * Domain aggregate for a terms-and-conditions agreement. The public constructor checks the
 * identifier key and then sets name and body, while Apply overwrites name, body and archived state
 * from a change request. Id, Name and Body each pass through RequiredStringValidator in their
 * private setters, so values set through either path are checked. The private parameterless
 * constructor sets only Archived to false and leaves the other fields unset.
 */
using System;
using System.Text.RegularExpressions;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Aggregate
{
    public class TermsAndConditionsAgreementAggregate : IAggregate
    {
        private string id;
        private string body;
        private string name;

        private TermsAndConditionsAgreementAggregate()
        {
            Archived = false;
        }

        [IdentifierAttribute("TermsAndConditionsAgreements")]

        public string Id
        {
            get { return id; }
            private set { RequiredStringValidator.Validate(value, nameof(Id)); id = value; }
        }

        public string Name
        {
            get { return name; }
            private set { RequiredStringValidator.Validate(value, nameof(Name)); name = value; }
        }

        public string Body
        {
            get { return body; }
            private set { RequiredStringValidator.Validate(value, nameof(Body)); body = value; }
        }

        public bool Archived { get; private set; }

        /// <summary>
        /// Rejects a key that fails RequiredStringValidator, contains anything other than a-z and
        /// 0-9, or is longer than 100 characters; for example "privacy1" passes, while "Privacy-1"
        /// fails the pattern check.
        /// </summary>
        private void ValidateKey(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);

            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new System.InvalidOperationException($"{paramName} cannot be have characters other than lower case letters and numbers");
            }

            if (value.Length > 100)
            {
                throw new System.InvalidOperationException($"{paramName} cannot be longer than 100 characters");
            }
        }

        public TermsAndConditionsAgreementAggregate(TermsAndConditionsAgreementIdentifier identifier, TermsAndConditionsAgreementAddRequest request)
        {
            // The key rules run only at creation, before any field is assigned; Apply never
            // changes Id.
            ValidateKey(identifier.Id, nameof(Id));

            Id = identifier.Id;
            Name = request.Name;
            Body = request.Body;
            Archived = false;
        }

        /// <summary>
        /// Apply does not check the key again, but the Name and Body setters still throw through
        /// RequiredStringValidator; because Body is assigned before Name, an invalid Name leaves
        /// the new Body already set on this instance.
        /// </summary>
        public void Apply(TermsAndConditionsAgreementChangeRequest request)
        {
            Body = request.Body;
            Name = request.Name;
            Archived = request.Archived;
        }
    }
}

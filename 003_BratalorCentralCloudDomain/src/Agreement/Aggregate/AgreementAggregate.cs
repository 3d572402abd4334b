/*
 * Agreement aggregate holding a named document body, a version label and an archive flag. Private
 * validating setters require id, name and body to be present. A new agreement is built from an add
 * request, which also checks the id's format; later edits come through Apply with a change request
 * that overwrites every editable field.
 */
using System;
using Bratalor.Central.Cloud.Domain.Agreement.Commands;
using Bratalor.Central.Cloud.Domain.Agreement.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using System.Text.RegularExpressions;

namespace Bratalor.Central.Cloud.Domain.Agreement.Aggregate
{
    public class AgreementAggregate : IAggregate
    {
        private string id;
        private string body;
        private string name;
        /// <summary>
        /// An instance made by this private parameterless constructor starts unarchived, with no
        /// id, name or body set.
        /// </summary>
        private AgreementAggregate()
        {
            Archived = false;
        }

        [Identifier("Agreements")]
        public string Id
        {
            get => this.id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                this.id = value;
            }
        }

        public string Name
        {
            get => this.name;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Name));
                this.name = value;
            }
        }

        /// <summary>
        /// DocumentVersion has no validation in its setter, so it may be null or empty.
        /// </summary>
        public string DocumentVersion { get; private set; }

        public string Body
        {
            get => this.body;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Body));
                this.body = value;
            }
        }

        public bool Archived { get; private set; }

        /// <summary>
        /// Requires the value to hold only lower-case ASCII letters and digits and to be at most
        /// 100 characters long. For example, "terms2" passes, while "Terms" or "terms-v2" throws
        /// InvalidOperationException.
        /// </summary>
        private void ValidateKey(string value, string paramName)
        {
            RequiredStringValidator.Validate(value, paramName);
            var regex = new Regex("^[a-z0-9]*$");
            if (!regex.IsMatch(value))
            {
                throw new InvalidOperationException(paramName + " cannot be have characters other than lower case letters and numbers");
            }
            if (value.Length > 100)
            {
                throw new InvalidOperationException(paramName + " cannot be longer than 100 characters");
            }
        }

        public AgreementAggregate(AgreementIdentifier identifier, AgreementAddRequest request)
        {
            // The key check runs before assignment, so a malformed id never reaches the aggregate.
            this.ValidateKey(identifier.Id, nameof(Id));
            this.Id = identifier.Id;
            this.Name = request.Name;
            this.Body = request.Body;
            this.DocumentVersion = request.DocumentVersion;
            this.Archived = false;
        }

        /// <summary>
        /// Overwrites body, name, version and archive flag from the request; the id cannot change
        /// after creation.
        /// </summary>
        public void Apply(AgreementChangeRequest request)
        {
            this.Body = request.Body;
            this.Name = request.Name;
            this.DocumentVersion = request.DocumentVersion;
            this.Archived = request.Archived;
        }
    }
}

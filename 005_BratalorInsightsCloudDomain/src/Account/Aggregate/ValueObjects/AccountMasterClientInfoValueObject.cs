/*
 * Holds the master client's name, person info, contact info and optional image, built from a
 * model. Name, PersonInfo and ContactInfo have setters that reject missing values, so a model
 * without any of them throws during construction. The account aggregate copies its own Name from
 * this object.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Aggregate.ValueObjects;
using Bratalor.Insights.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountMasterClientInfoValueObject
    {
        private string name;
        private ClientContactInfoValueObject contactInfo;
        private ClientPersonInfoValueObject personInfo;
        
        private AccountMasterClientInfoValueObject()
        {
        }

        public AccountMasterClientInfoValueObject(AccountMasterClientInfoModel model)
        {
            Name = model.Name;
            // Although null is passed through when the model lacks person info, the PersonInfo
            // setter then throws ArgumentNullException; the same holds for contact info below.
            PersonInfo = model.PersonInfo == null ? null : new ClientPersonInfoValueObject(model.PersonInfo);
            ContactInfo = model.ContactInfo == null ? null : new ClientContactInfoValueObject(model.ContactInfo);
            // Image is the only optional part; a null model image leaves Image null.
            Image = model.Image == null ? null : new MasterAndHtmlImageValueObject(model.Image);
        }

        public ClientPersonInfoValueObject PersonInfo
        {
            get => personInfo;
            // The setter is public, so callers outside the constructor can replace the value, but
            // never with null.
            set => personInfo = value ?? throw new ArgumentNullException(nameof(PersonInfo));
        }
        
        public ClientContactInfoValueObject ContactInfo
        {
            get => contactInfo;
            set => contactInfo = value ?? throw new ArgumentNullException(nameof(ContactInfo));
        }

        public string Name
        {
            get => name;
            set
            {
                // Applies the required-string check on every assignment, including assignments
                // made outside the constructor.
                RequiredStringValidator.Validate(value, nameof(Name));
                name = value;
            }
        }
        
        public MasterAndHtmlImageValueObject Image { get; private set; }
    }
}

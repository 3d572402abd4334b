/*
 * Keeps a business profile as five optional links (store, Instagram, Twitter, Facebook, LinkedIn),
 * copied from a model in the public constructor. Every setter follows one rule: null or empty is
 * stored as null, and anything else must pass UrlValidator under the property's own name. The
 * social fields are therefore checked with the same validator as StoreUrl. Assignments run in
 * declaration order, so if an earlier setter throws, the later ones never run and no object is
 * produced.
 */
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Validators;

namespace Bratalor.Lucid.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountBusinessProfileValueObject
    {
        private string storeUrl;
        private string instagram;
        private string twitter;
        private string facebook;
        private string linkedIn;

        /// <summary>
        /// Private and empty; only reflection or code in this class can create an instance without
        /// running the setter checks.
        /// </summary>
        private AccountBusinessProfileValueObject()
        {
            
        }

        public AccountBusinessProfileValueObject(AccountBusinessProfileModel model)
        {
            this.StoreUrl = model.StoreUrl;
            this.Instagram = model.Instagram;
            this.Twitter = model.Twitter;
            this.Facebook = model.Facebook;
            this.LinkedIn = model.LinkedIn;
        }

        public string StoreUrl
        {
            get => this.storeUrl;
            private set
            {
                // Turns an empty string into null so an empty link and an absent link are stored
                // the same way; only a non-empty value reaches the validator.
                if (string.IsNullOrEmpty(value))
                {
                    this.storeUrl = null;
                    
                    return;
                }
                
                // The field is assigned only after the validator returns, so if it throws, the
                // field keeps its previous value, which inside the constructor is null.
                UrlValidator.Validate(value, nameof(this.StoreUrl));
                this.storeUrl = value;
            }
        }

        public string Instagram
        {
            get => this.instagram;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.instagram = null;
                    
                    return;
                }
                
                UrlValidator.Validate(value, nameof(this.Instagram));
                this.instagram = value;
            }
        }

        public string Twitter
        {
            get => this.twitter;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.twitter = null;
                    
                    return;
                }
                
                UrlValidator.Validate(value, nameof(this.Twitter));
                this.twitter = value;
            }
        }

        public string Facebook
        {
            get => this.facebook;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.facebook = null;
                    
                    return;
                }
                
                UrlValidator.Validate(value, nameof(this.Facebook));
                this.facebook = value;
            }
        }

        public string LinkedIn
        {
            get => this.linkedIn;
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.linkedIn = null;
                    
                    return;
                }
                
                UrlValidator.Validate(value, nameof(this.LinkedIn));
                this.linkedIn = value;
            }
        }
    }
}

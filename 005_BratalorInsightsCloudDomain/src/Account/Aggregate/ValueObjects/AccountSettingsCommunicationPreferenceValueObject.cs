/*
 * Holds how the account wants to be contacted: a method and a text that is required when the
 * method is Text and must be empty otherwise.
 */
using System;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Aggregate.ValueObjects
{
    public class AccountSettingsCommunicationPreferenceValueObject
    {
        private AccountSettingsCommunicationPreferenceValueObject()
        {
            // Objects built without a model default to the Email method with no text.
            this.Method = AccountSettingsCommunicationPreferenceMethodEnum.Email;
        }

        public AccountSettingsCommunicationPreferenceValueObject(AccountSettingsCommunicationPreferenceModel model)
        {
            // A non-empty text with a method other than Text throws, as does an empty text with
            // the Text method.
            if (model.Method != AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                if (!string.IsNullOrEmpty(model.Text))
                {
                    throw new InvalidOperationException("Cannot use text when method is not text");
                }
            }

            if (model.Method == AccountSettingsCommunicationPreferenceMethodEnum.Text)
            {
                if (string.IsNullOrEmpty(model.Text))
                {
                    throw new InvalidOperationException("Text cannot be blank when method is text");
                }
            }

            this.Method = model.Method;
            this.Text = model.Text;
        }

        /// <summary>
        /// Method and Text have public setters, which do not repeat the constructor's checks.
        /// </summary>
        public AccountSettingsCommunicationPreferenceMethodEnum Method { get; set; }

        public string Text { get; set; }
    }
}
